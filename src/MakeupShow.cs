/*
 * Dresses a Bones2D armature character with the makeup stored in GameData. Start copies the
 * armature's sorting layer and then schedules a pass 0.1 s later. That pass creates an eyeline
 * object and two eyeshadow sprite objects under armature slots, applies every saved makeup entry,
 * and moves the created objects to the Capture layer. Makeup sends each category either to
 * ChangeClothByMesh or ChangeClothByFrame, which swap a slot's image, or to the url of a
 * DynamicAsset on the created objects. Every image path has the form game/Stage1/<name>_NN.png.
 */
using Bones2D;
using UnityEngine;
using UnityEngine.Events;
public class MakeupShow : Player {
	public GameObject eyeshadowPrefab;
	GameObject eyeshadow;

	public GameObject eyelinePrefab;
	GameObject eyeline;

	public GameObject eyeshadowClosePrefab;
	GameObject eyeshadowClose;

	/// <summary>
	/// Each added sprite's local z is set to its slot's z minus 0.0001.
	/// </summary>
	const float deltaZ = 0.0001f;
	string sortingLayerName = "Default";
	protected override void Start () {
		base.Start ();
		// The armature's layer is copied later onto each added SpriteRenderer, so they draw in the
		// same sorting layer as the character.
		sortingLayerName = armature.sortingLayerName;
		// The order inside this callback matters: the objects must exist before Makeup writes to
		// their DynamicAsset and before SetObjectsLayer reads them.
		ScheduleManager.Schedule (() =>{
			AddEyeline ();
			AddEyeshadow ();
			Makeup();
			SetObjectsLayer();
		},0.1f);
		
	}
	void Update () {
	}
	public void AddEyeline(){
        int order = 3;
		// Slot paths have the form slots/<slot>/<slot>. Find returns null when the path is absent,
		// and the parent writes below depend on a result.
		Transform parent = armature.transform.Find ("slots/eyelash_front/eyelash_front");
		eyeline = Instantiate (eyelinePrefab);
		eyeline.SetActive (true);
		eyeline.transform.parent = parent;
		eyeline.transform.localPosition = new Vector3 (-0.011f, -0.031f, parent.localPosition.z - deltaZ);
		eyeline.transform.localScale = Vector3.one;
		eyeline.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		SetSortOrder (eyeline.transform, order);
        eyeline.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
	}
	public void AddEyeshadow(){
        int order = 3;
        Transform parent = armature.transform.Find("slots/eyelid/eyelid");
        eyeshadow = Instantiate(eyeshadowPrefab);
		eyeshadow.SetActive(true);
		// eyeshadow hangs under the eyelash_front slot and eyeshadowClose under the eyelid slot.
		// Both use the same offset and the same sort order, and ChangeEyeshadow gives both the
		// same texture.
		parent = armature.transform.Find("slots/eyelash_front/eyelash_front");
		eyeshadow.transform.parent = parent;
		eyeshadow.transform.localPosition = new Vector3(0, 0.04f, parent.localPosition.z- deltaZ);
		eyeshadow.transform.localScale = Vector3.one;
		eyeshadow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		SetSortOrder(eyeshadow.transform, order);
        eyeshadow.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;

        eyeshadowClose = Instantiate(eyeshadowClosePrefab);
		eyeshadowClose.SetActive(true);
		parent = armature.transform.Find("slots/eyelid/eyelid");
		eyeshadowClose.transform.parent = parent;
		eyeshadowClose.transform.localPosition = new Vector3(0, 0.04f, parent.localPosition.z- deltaZ);
		eyeshadowClose.transform.localScale = Vector3.one;
		eyeshadowClose.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		SetSortOrder(eyeshadowClose.transform, order);
		eyeshadowClose.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
    }
	private void SetObjectsLayer()
	{
		int layer = LayerMask.NameToLayer("Capture");
		eyeline.layer = layer;
		eyeshadow.layer = layer;
		eyeshadowClose.layer = layer;
	}
    private void Makeup(){
        // Applies each category and index pair from GameData in its enumeration order; a category
        // absent from the data is not touched.
        foreach(var makeup in GameData.instance.GetMakeupData()){
            Makeup(makeup.Key,makeup.Value);
        }
    }
	/// <summary>
	/// 添加饰物
	/// </summary>
	/// <param name="pSortName"></param>
	/// <param name="pItemIndex"></param>
    public void Makeup(string pSortName, int pItemIndex) {
        Debug.Log("showDecoration: " + pSortName + pItemIndex);
        // "hair" and any unknown category do nothing. "eyeline" and "eyeshadow" write a url to the
        // created objects, so AddEyeline and AddEyeshadow must have run first. The other
        // categories swap the image of an armature slot.
        switch (pSortName) {
            case "brow":
				ChangeBrow(pSortName,pItemIndex);
                break;
			case "eyeline":
				eyeline.GetComponent<DynamicAsset>().url = GetMakeupPath(pSortName, pItemIndex);
                break;
			case "eyeshadow":
				ChangeEyeshadow(pSortName, pItemIndex);
                break;
			case "eyelash":
				ChangeEyelash(pSortName, pItemIndex);
                break;
			case "blusher":
				ChangeBlusher(pItemIndex);
				break;
			case "mouth":
				ChangeMouth(pItemIndex);
				break;
			case "pupil":
				ChangePupil(pItemIndex);
				break;
			case "hair":
				break;
        }
    }
	private string GetMakeupPath(string pSortName, int pItemIndex)
	{
		// Example: ("brow", 3) gives "game/Stage1/brow_03.png". D2 pads to two digits, but an
		// index of 100 stays three digits.
		return "game/Stage1/" + pSortName + "_" + pItemIndex.ToString("D2") + ".png";
	}
	private string GetMakeupPath(string pSortName, int pItemIndex,string part)
	{
		// Example: ("mouth", 5, "u") gives "game/Stage1/mouth_u_05.png".
		return "game/Stage1/" + pSortName + "_" + part + "_" + pItemIndex.ToString("D2") + ".png";
	}
	private void ChangeBrow(string pSortName, int pItemIndex){
		string path = GetMakeupPath(pSortName, pItemIndex);
		ChangeClothByMesh(path, armature, "brow",()=>{

		});
	}
	private void ChangeEyelash(string pSortName, int pItemIndex){
		string path = GetMakeupPath(pSortName,pItemIndex);
		ChangeClothByFrame(path, armature, "eyelash_front", () => {

		});
	}
	private void ChangeEyeshadow(string pSortName, int pItemIndex){
		string path = GetMakeupPath(pSortName, pItemIndex);
		eyeshadow.GetComponent<DynamicAsset> ().url = path;
		// Both eyeshadow objects get one path, so they always show the same style.
		eyeshadowClose.GetComponent<DynamicAsset> ().url = path;
	}
	private void ChangePupil(int index)
	{
		string path = "game/Stage1/pupil_";
		path += index.ToString("D2") + ".png";
		ChangeClothByMesh(path, armature, "pupils", () => {
		});
	}
	private void ChangeMouth(int index)
	{
		// The mouth is two slots with separate images. Index 4 loads mouth_d_04.png into
		// mouth_down and mouth_u_04.png into mouth_up.
		string path = "game/Stage1/mouth_d_";
		path += index.ToString("D2") + ".png";
		ChangeClothByMesh(path, armature, "mouth_down", () => {

		});
		path = "game/Stage1/mouth_u_";
		path += index.ToString("D2") + ".png";
		ChangeClothByMesh(path, armature, "mouth_up", () => {

		});
	}
	private void ChangeBlusher(int index)
	{
		string path = "game/Stage1/blusher_";
		path += index.ToString("D2") + ".png";
		ChangeClothByMesh(path, armature, "blusher", () => {

		});
	}

	/// <summary>
	/// Sets the order on the first of SpriteRenderer, SpriteFrame, SpriteMesh and
	/// RenderTexturePainter that is found, checked in that order. An object with none of them is
	/// left unchanged.
	/// </summary>
	private void SetSortOrder(Transform transform,int order)
	{
		if (transform.GetComponent<SpriteRenderer>()!=null)
		{
			transform.GetComponent<SpriteRenderer>().sortingOrder = order;
			return;
		}
		if (transform.GetComponent<SpriteFrame>()!=null)
		{
			transform.GetComponent<SpriteFrame>().sortingOrder = order;
			return;
		}
		if (transform.GetComponent<SpriteMesh>()!=null)
		{
			transform.GetComponent<SpriteMesh>().sortingOrder = order;
			return;
		}
		if (transform.GetComponent<RenderTexturePainter>() != null)
		{
			transform.GetComponent<RenderTexturePainter>().sortingOrder = order;
			return;
		}
    }
}
