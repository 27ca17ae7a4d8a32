/*
 * Rebuilds a decorated wall scene from saved choices. On Start, each saved (category, index) pair
 * from GameData is passed to Decorate, which routes it to a method that tints the wall, swaps the
 * graffiti or pattern image, or recolours the graffiti through a hue material. When GameData holds
 * an aerosol image path, a coroutine loads that file from local disk and puts it on the aerosol's
 * SpriteRenderer. The four GameObject fields must be assigned in the scene, because each change
 * method reads their components directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GraffitiShow : MonoBehaviour
{
	public GameObject wall;
	public GameObject graffiti;
	public GameObject pattern;
	public GameObject aerosol;


	// Use this for initialization
	void Start()
	{
		foreach (KeyValuePair<string,int> decoData in GameData.instance.GetGraffitiData())
		{
			Decorate(decoData.Key, decoData.Value);
		}

		if(GameData.instance.aerosolPath != null)
		{
			StartCoroutine(ShowAerosol());
		}

	}

	// Update is called once per frame
	void Update()
	{

	}
		
	IEnumerator ShowAerosol()
	{
		bool aerosolLoad = false;

		// The path is read as a local file URL, and yielding the WWW object suspends the coroutine
		// until the download completes.
		using (WWW www = new WWW("file://" + GameData.instance.aerosolPath))
		{
			yield return www;


			if (www.error != null)
			{
				Debug.LogError("ShowAerosol error: " + www.error);
				yield break;
			}
			else if (www.isDone)
			{
				aerosolLoad = true;
			}

			// Waits until the load succeeded; an error has ended the coroutine above, so the
			// sprite is not replaced.
			yield return new WaitUntil(() => aerosolLoad);

			var texture = www.texture;
			Rect rect = new Rect(0, 0, texture.width, texture.height);
			// The rect covers the whole texture, and the pivot of (0.5, 0.5) centres the sprite on
			// the aerosol object's position.
			Sprite sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));

			SpriteRenderer spriteRender = aerosol.GetComponent<SpriteRenderer>();
			if (spriteRender != null)
			{
				spriteRender.sprite = sprite;
			}
		}
	}


	void Decorate(string pSortName, int pItemIndex)
	{
		Debug.Log("showDecoration: " + pSortName + pItemIndex);

		// Categories with no handler are ignored, including "aerosol", which the coroutine shows
		// instead.
		switch (pSortName)
		{
			case "c":
				ChangeWallColor(pItemIndex);
				break;
			case "graffiti":
				ChangeGraffiti(pItemIndex);
				break;
			case "graffiti_color":
				ChangeGraffitiColor(pItemIndex);
				break;
			case "pattern":
				ChangePattern(pItemIndex);
				break;
			case "aerosol":
				break;
			default:
				break;
		}


	}


	private void ChangeWallColor(int index)
	{
		Color[] wallColors = new Color[12]
		{
			new Color(255, 17, 0, 255) / 255,
			new Color(203, 255, 0, 255) / 255,
			new Color(255, 123, 0, 255) / 255,
			new Color(255, 0, 177, 255) / 255,
			new Color(131, 0, 255, 255) / 255,
			new Color(255, 0, 93, 255) / 255,
			new Color(237, 255, 0, 255) / 255,
			new Color(0, 216, 255, 255) / 255,
			new Color(55, 255, 0, 255) / 255,
			new Color(0, 255, 144, 255) / 255,
			new Color(255, 161, 0, 255) / 255,
			new Color(85, 255, 0, 255) / 255
		};

		// The index is 1-based, so 1 picks the first of the twelve entries and valid values are 1
		// to 12; 0 or anything above 12 throws IndexOutOfRangeException. Each channel is written
		// on a 0–255 scale and divided by 255 to fit Unity's 0–1 Color.
		wall.GetComponent<SpriteRenderer>().color = wallColors[index - 1];
	}

	private void ChangeGraffiti(int index)
	{
		graffiti.GetComponent<DynamicAsset>().url = "game/Stage3/graffiti_" + index + ".png";
	}

	private void ChangeGraffitiColor(int index)
	{
		int[] hueOffsetCollection = new int[13]
		{
			0, 68, 25, -46, -93, -26, 60, -175, 103, 150, 34, 96, -68
		};

		Material material = Instantiate(Resources.Load<Material>("Matrial/Graffiti/GraffitiColoring"));
		// The index here is 0-based into thirteen offsets. A fresh material instance is made on
		// each call, so the hue change stays off the shared asset.
		material.SetInt("_Hue", hueOffsetCollection[index]);
		graffiti.GetComponent<SpriteRenderer>().material = material;
	}

	private void ChangePattern(int index)
	{
		pattern.GetComponent<DynamicAsset>().url = "game/Stage3/pattern_" + index + ".png";
	}



}
