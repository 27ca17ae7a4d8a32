/*
 * Dresses an armature-based character by hanging sprite objects for coat pieces, hats, wrist
 * straps and rings on named bone slots of the inherited armature. After a short delay it replays
 * each saved category/item pair from GameData through Dress. Attached pieces start on a blank
 * image and change by swapping the url of their DynamicAsset component. Body, pants and shoes
 * change through the inherited ChangeClothByMesh and ChangeClothByFrame calls, which take a
 * completion callback. Most changes finish in OnChangeEnd, which plays particles and a sound only
 * while dressing is true. AddHat, AddWristStrap and AddRing must run before SetObjectsLayer or any
 * Dress call, since those use the objects they create.
 */
using UnityEngine;
using System.Collections.Generic;

public class DressupPlayer : Player
{
    public GameObject clothPrefab;
    GameObject cloth;

    public GameObject clothLeftForeArmPrefab;
    GameObject clothLeftForeArm;

    public GameObject clothRightForeArmPrefab;
    GameObject clothRightForeArm;

    public GameObject clothLeftArmPrefab;
    GameObject clothLeftArm;

    public GameObject clothRightArmPrefab;
    GameObject clothRightArm;

    public GameObject hatFrontPrefab;
    GameObject hatFront;

    public GameObject hatHalfPrefab;
    GameObject hatHalf;

    public GameObject leftWSPrefab;
    GameObject leftWS;

    public GameObject rightWSPrefab;
    GameObject rightWS;

    public GameObject frontRingPrefab;
    GameObject frontLeftRing;
    GameObject frontRightRing;

    public GameObject halfRingPrefab;
    GameObject halfLeftRing;
    GameObject halfRightRing;

    public bool needAddCloth = false;
    public bool dressing;

    /// <summary>
    /// Depth step that separates an attached piece from the bone it sits on. Wrist straps and most
    /// rings use half of it (0.00005), and one ring adds it instead of subtracting it.
    /// </summary>
    const float deltaZ = 0.0001f;

    /// <summary>
    /// Start replaces this with the armature's own sorting layer, so attached sprites sort among
    /// the armature's parts. The sortingOrder values 3 and 4 set in the Add methods only order
    /// sprites within that layer.
    /// </summary>
    string sortingLayerName = "Default";

    protected override void Start()
	{
		base.Start();

        sortingLayerName = armature.sortingLayerName;

        // Deferred by 0.1 seconds through ScheduleManager. The steps inside keep a fixed order
        // because SetObjectsLayer and Dress dereference the objects that the Add calls create.
        ScheduleManager.Schedule(() =>
        {
            // The coat pieces are optional. When needAddCloth is false the cloth fields stay null;
            // SetObjectsLayer tolerates that, but ChangeCoat requires them.
            if (needAddCloth)
                AddCloth();
            AddHat();
            AddWristStrap();
            AddRing();
     
            SetObjectsLayer();
            // Restores the saved choices. While dressing is false, its default, these replays
            // change images without particles or sound.
            Dress();
        }, 0.1f);
    }

	void Update()
    {
	}

    /// <summary>
    /// Moves every attached piece onto the "Capture" layer. Only the coat pieces are null-checked,
    /// because Start always runs AddHat, AddWristStrap and AddRing before this.
    /// </summary>
    void SetObjectsLayer()
    {
        int layer = LayerMask.NameToLayer("Capture");
        if (cloth != null)
            cloth.layer = layer;
        if (clothLeftForeArm != null)
            clothLeftForeArm.layer = layer;
        if (clothRightForeArm != null)
            clothRightForeArm.layer = layer;
        if (clothLeftArm != null)
            clothLeftArm.layer = layer;
        if (clothRightArm != null)
            clothRightArm.layer = layer;
        hatFront.layer = layer;
        hatHalf.layer = layer;
        leftWS.layer = layer;
        rightWS.layer = layer;
        frontLeftRing.layer = layer;
        frontRightRing.layer = layer;
        halfLeftRing.layer = layer;
        halfRightRing.layer = layer;
    }

	void Dress()
    {   
        // Each entry maps a category name such as "body" or "d" to a saved item index. Entries are
        // replayed through the two-argument Dress overload in the order GetDressupData yields
        // them.
        foreach (KeyValuePair<string, int> decorationPair in GameData.instance.GetDressupData())
        {
            Dress(decorationPair.Key, decorationPair.Value);
        }
	}

    /// <summary>
    /// Recomputes the coat's depth from the current slot positions: the left arm slot's z, minus
    /// deltaZ, taken relative to the body slot's z.
    /// </summary>
    public void SetClothZ()
    {
        Transform body = armature.transform.Find("slots/body_1/body_1");
        Transform armL = armature.transform.Find("slots/arm_l/arm_l");

        // Example: an arm_l slot z of -0.02 and a body slot z of -0.01 give -0.02 - 0.0001 + 0.01
        // = -0.0101. Without AddCloth, the computed value is simply not applied.
        float clothZ = armL.parent.localPosition.z - deltaZ - body.parent.localPosition.z;
        if (cloth != null)
            cloth.transform.SetLocalPosZ(clothZ);
    }

    /// <summary>
    /// Points the piece's DynamicAsset at the blank image, so a new piece shows nothing until a
    /// Change method sets its url. The prefab must carry a DynamicAsset.
    /// </summary>
    void SetBlank(GameObject go)
    {
        go.GetComponent<DynamicAsset>().url = "game/blank.png";
    }

    /// <summary>
    /// Creates the five coat pieces. Each is parented to the inner transform of its armature slot
    /// (slots/&lt;name&gt;/&lt;name&gt;) so it follows that bone, with its own fixed offset and
    /// rotation and sortingOrder 3.
    /// </summary>
    public void AddCloth()
    {
        int orderInLayer = 3;

        Transform body = armature.transform.Find("slots/body_1/body_1");
        cloth = GameObject.Instantiate(clothPrefab);        
        cloth.transform.parent = body;
        cloth.transform.localPosition = new Vector3(0, -0.36f, -0.04f);
        cloth.transform.localScale = Vector3.one;
        cloth.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        cloth.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        cloth.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(cloth);


        Transform forearmL = armature.transform.Find("slots/forearm_l/forearm_l");
        clothLeftForeArm = GameObject.Instantiate(clothLeftForeArmPrefab);
        clothLeftForeArm.transform.parent = forearmL;
        // The left forearm piece adds the coat body's local z (-0.04) to the forearm depth minus
        // deltaZ, so cloth must already exist at this point.
        clothLeftForeArm.transform.localPosition = new Vector3(0.18f, 0.22f, forearmL.localPosition.z - deltaZ + cloth.transform.localPosition.z);
        clothLeftForeArm.transform.localScale = Vector3.one;
        clothLeftForeArm.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -21.198f));
        clothLeftForeArm.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        clothLeftForeArm.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(clothLeftForeArm);

        Transform forearmR = armature.transform.Find("slots/forearm_r/forearm_r");
        clothRightForeArm = GameObject.Instantiate(clothRightForeArmPrefab);
        clothRightForeArm.transform.parent = forearmR;
        // This piece and the two upper-arm pieces below take their depth from the left forearm
        // bone, not from their own bone.
        clothRightForeArm.transform.localPosition = new Vector3(0.18f, -0.23f, forearmL.localPosition.z - deltaZ);
        clothRightForeArm.transform.localScale = Vector3.one;
        clothRightForeArm.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -161.2f));
        clothRightForeArm.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        clothRightForeArm.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(clothRightForeArm);

        Transform armL = armature.transform.Find("slots/arm_l/arm_l");
        clothLeftArm = GameObject.Instantiate(clothLeftArmPrefab);
        clothLeftArm.transform.parent = armL;
        clothLeftArm.transform.localPosition = new Vector3(0, 0, forearmL.localPosition.z - deltaZ);
        clothLeftArm.transform.localScale = Vector3.one;
        clothLeftArm.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 60.734f));
        clothLeftArm.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        clothLeftArm.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(clothLeftArm);

        Transform armR = armature.transform.Find("slots/arm_r/arm_r");
        clothRightArm = GameObject.Instantiate(clothRightArmPrefab);
        clothRightArm.transform.parent = armR;
        clothRightArm.transform.localPosition = new Vector3(0.02f, 0.09f, forearmL.localPosition.z - deltaZ);
        clothRightArm.transform.localScale = Vector3.one;
        clothRightArm.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -33.669f));
        clothRightArm.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        clothRightArm.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(clothRightArm);
    }

    /// <summary>
    /// Creates two hat sprites with the same offset, one under the face_front bone and one under
    /// face_half. ChangeHat later gives them different image files.
    /// </summary>
    public void AddHat()
    {
        int orderInLayer = 4;

        Transform faceFront = armature.transform.Find("slots/face_front/face_front");
        hatFront = GameObject.Instantiate(hatFrontPrefab);
        hatFront.transform.parent = faceFront;
        hatFront.transform.localPosition = new Vector3(0, 1.64f, faceFront.localPosition.z - deltaZ);
        hatFront.transform.localScale = Vector3.one;
        hatFront.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        hatFront.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        hatFront.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(hatFront);

        Transform faceHalf = armature.transform.Find("slots/face_front/face_half");
        hatHalf = GameObject.Instantiate(hatHalfPrefab);
        hatHalf.transform.parent = faceHalf;
        // The half-face hat also takes its depth from the front face bone.
        hatHalf.transform.localPosition = new Vector3(0, 1.64f, faceFront.localPosition.z - deltaZ);
        hatHalf.transform.localScale = Vector3.one;
        hatHalf.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        hatHalf.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        hatHalf.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(hatHalf);
    }

    public void AddWristStrap()
    {
        int orderInLayer = 3;

        Transform forearmL = armature.transform.Find("slots/forearm_l/forearm_l");
        leftWS = GameObject.Instantiate(leftWSPrefab);
        leftWS.transform.parent = forearmL;
        // Straps sit only half a deltaZ (0.00005) from the forearm depth, each with its own offset
        // and rotation.
        leftWS.transform.localPosition = new Vector3(-0.35f, -0.35f, forearmL.localPosition.z - 0.00005f);
        leftWS.transform.localScale = Vector3.one;
        leftWS.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -57.969f));
        leftWS.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        leftWS.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(leftWS);

        Transform forearmR = armature.transform.Find("slots/forearm_r/forearm_r");
        rightWS = GameObject.Instantiate(rightWSPrefab);
        rightWS.transform.parent = forearmR;
        rightWS.transform.localPosition = new Vector3(-0.32f, 0.52f, forearmR.localPosition.z - 0.00005f);
        rightWS.transform.localScale = Vector3.one;
        rightWS.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 19.076f));
        rightWS.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        rightWS.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(rightWS);
    }

    /// <summary>
    /// Creates four ring sprites with sortingOrder 4. A mirrored pair (x = ±1.18) goes on the front
    /// face from one prefab, and a pair goes on the half face from another prefab.
    /// </summary>
    public void AddRing()
    {
        int orderInLayer = 4;

        Transform faceFront = armature.transform.Find("slots/face_front/face_front");
        frontLeftRing = GameObject.Instantiate(frontRingPrefab);
        frontLeftRing.transform.parent = faceFront;
        frontLeftRing.transform.localPosition = new Vector3(1.18f, -1.12f, faceFront.localPosition.z - 0.00005f);
        frontLeftRing.transform.localScale = Vector3.one;
        frontLeftRing.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        frontLeftRing.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        frontLeftRing.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(frontLeftRing);

        frontRightRing = GameObject.Instantiate(frontRingPrefab);
        frontRightRing.transform.parent = faceFront;
        frontRightRing.transform.localPosition = new Vector3(-1.18f, -1.12f, faceFront.localPosition.z - 0.00005f);
        frontRightRing.transform.localScale = Vector3.one;
        frontRightRing.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        frontRightRing.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        frontRightRing.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(frontRightRing);

        Transform faceHalf = armature.transform.Find("slots/face_front/face_half");
        halfLeftRing = GameObject.Instantiate(halfRingPrefab);
        halfLeftRing.transform.parent = faceHalf;
        halfLeftRing.transform.localPosition = new Vector3(1.15f, -0.98f, faceHalf.localPosition.z - 0.00005f);
        halfLeftRing.transform.localScale = Vector3.one;
        halfLeftRing.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        halfLeftRing.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        halfLeftRing.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(halfLeftRing);

        halfRightRing = GameObject.Instantiate(halfRingPrefab);
        halfRightRing.transform.parent = faceHalf;
        // This ring alone adds deltaZ to the half-face depth instead of subtracting, which puts it
        // on the other side of that bone in depth from the other three rings.
        halfRightRing.transform.localPosition = new Vector3(-1.023f, -0.89f, faceHalf.localPosition.z + deltaZ);
        halfRightRing.transform.localScale = Vector3.one;
        halfRightRing.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        halfRightRing.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        halfRightRing.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(halfRightRing);
    }

    /// <summary>
    /// Applies one item. pSortName picks the category and pItemIndex picks the item. Index 0 means
    /// reset for every category except "w", which passes 0 straight to ChangeCoat. Unknown category
    /// names are ignored.
    /// </summary>
    public void Dress(string pSortName, int pItemIndex)
    {  
        Debug.Log("showDecoration: " + pSortName + pItemIndex);
        switch (pSortName)
        {
            case "body":
                if (pItemIndex == 0)
                    ResetBody();
                else
                    ChangeBody(pItemIndex);
                break;
            case "d":
                if (pItemIndex == 0)
                    ResetDeco();
                else
                {
                    // Resetting first means at most one decoration kind stays changed. For
                    // example, index 5 sets straps and hats to index 0 and rings to d5.png.
                    ResetDeco();
                    ChangeDeco(pItemIndex);
                }
                break;
            case "pants":
                if (pItemIndex == 0)
                    ResetPants();
                else
                    ChangePants(pItemIndex);
                break;
            case "shoes":
                if (pItemIndex == 0)
                    ResetShoes();
                else
                    ChangeShoes(pItemIndex);
                break;
            case "w":
                ChangeCoat(pItemIndex);
                break;
        }       
    }

    /// <summary>
    /// A reset here means item 12, the same as for pants and shoes, not an empty slot.
    /// </summary>
    void ResetBody()
    {
        ChangeBody(12);
    }

    /// <summary>
    /// Shared completion step: it plays particles at parentNode plus the shine sound, but only
    /// while dressing is true.
    /// </summary>
    void OnChangeEnd(Transform parentNode)
    {
        if (dressing)
        {
            PlayOKParticles(parentNode, Vector3.zero);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("shiny.mp3", true));
        }
    }

    void ChangeBody(int index)
    {
        string path = "game/Stage2/body_";

        // D2 pads to two digits, so index 5 becomes game/Stage2/body_05.png. The callback runs
        // when ChangeClothByMesh invokes it and plays the effect on the body slot.
        path += (index.ToString("D2") + ".png");
        ChangeClothByMesh(path, armature, "body_1", () => {
            Transform parentNode = armature.transform.Find("slots/body_1");
            OnChangeEnd(parentNode);
        });
    }

    /// <summary>
    /// Sets every decoration object to index 0. The Change methods skip OnChangeEnd for index 0, so
    /// a reset plays no effect.
    /// </summary>
    void ResetDeco()
    {
        ChangeWristStrap(0);
        ChangeHat(0);
        ChangeRing(0);
    }

    void ChangeDeco(int index)
    {
        // Decoration indexes cycle through three kinds: 1, 4, 7 and 10 are wrist straps, 2, 5, 8
        // and 11 are rings, and 3, 6, 9 and 12 are hats. Any other index changes nothing after the
        // reset in Dress.
        switch (index)
        {
            case 1:
            case 4:
            case 7:
            case 10:
                ChangeWristStrap(index);
                break;
            case 3:
            case 6:
            case 9:
            case 12:
                ChangeHat(index);
                break;
            case 2:
            case 5:
            case 8:
            case 11:
                ChangeRing(index);
                break;
        }
    }

    void ChangeHat(int index)
    {
        string path = "game/Stage2/";
        // D1 adds no padding. Index 3 gives d3.png for the front hat and d3.2.png for the
        // half-face hat, and index 12 gives d12.png.
        hatFront.GetComponent<DynamicAsset>().url = path + "d" + index.ToString("D1") + ".png";
        hatHalf.GetComponent<DynamicAsset>().url = path + "d" + index.ToString("D1") + ".2.png";
        if (index > 0)
        {
            OnChangeEnd(hatFront.transform);
        }
    }

    void ChangeWristStrap(int index)
    {
        string path = "game/Stage2/";
        // Both straps share one image file.
        leftWS.GetComponent<DynamicAsset>().url = path + "d" + index.ToString("D1") + ".png";
        rightWS.GetComponent<DynamicAsset>().url = path + "d" + index.ToString("D1") + ".png";
        if (index > 0)
        {
            OnChangeEnd(rightWS.transform);
        }
    }

    void ChangeRing(int index)
    {
        string path = "game/Stage2/";
        // All four rings share one image file, on both the front and the half face.
        frontLeftRing.GetComponent<DynamicAsset>().url = path + "d" + index.ToString("D1") + ".png";
        frontRightRing.GetComponent<DynamicAsset>().url = path + "d" + index.ToString("D1") + ".png";
        halfLeftRing.GetComponent<DynamicAsset>().url = path + "d" + index.ToString("D1") + ".png";
        halfRightRing.GetComponent<DynamicAsset>().url = path + "d" + index.ToString("D1") + ".png";
        if (index > 0)
        {
            OnChangeEnd(frontLeftRing.transform);
        }
    }

    void ResetPants()
    {
        ChangePants(12);
    }

    /// <summary>
    /// Swaps every lower-body slot to the item's frames: both forelegs, both legs, the hip and
    /// three lace slots per side, each named &lt;part&gt;_&lt;index:D2&gt;.png. Only the left
    /// foreleg callback plays the effect, so one change plays it once.
    /// </summary>
    void ChangePants(int index)
    {
        //Left
        string path = "game/Stage2/";
        string forelegL = "foreleg_l_" + index.ToString("D2") + ".png";
        string pathL = path + forelegL;
        Debug.Log("path: " + pathL);
        ChangeClothByFrame(pathL, armature, "foreleg_l", () =>
        {
            Transform parentNode = armature.transform.Find("slots/foreleg_l");
            OnChangeEnd(parentNode);
        });
        //Right
        string forelegR = "foreleg_r_" + index.ToString("D2") + ".png";
        string pathR = path + forelegR;
        Debug.Log("path: " + pathR);
        ChangeClothByFrame(pathR, armature, "foreleg_r", () =>
        {
        });


        //Left
        string legL = "leg_l_" + index.ToString("D2") + ".png";
        string pathLeL = path + legL;
        Debug.Log("path: " + pathLeL);
        ChangeClothByFrame(pathLeL, armature, "leg_l", () =>
        {
        });
        //Right
        string legR = "leg_r_" + index.ToString("D2") + ".png";
        string pathLeR = path + legR;
        Debug.Log("path: " + pathLeR);
        ChangeClothByFrame(pathLeR, armature, "leg_r", () =>
        {
        });

        string hip = "hip_" + index.ToString("D2") + ".png";
        string pathHip = path + hip;
        Debug.Log("path: " + pathHip);
        ChangeClothByFrame(pathHip, armature, "hip", () =>
        {
        });

        //Left
        for (int i = 0; i < 3; i++)
        {
            // Lace slots are numbered 1 to 3. For example, index 7 with i = 0 loads
            // lace_l_1_07.png into slot lace_l_1.
            int laceIndex = i + 1;
            string lace = "lace_l_" + laceIndex + "_" + index.ToString("D2") + ".png";
            string pathLa = path + lace;
            Debug.Log("path: " + pathLa);
            ChangeClothByFrame(pathLa, armature, "lace_l_" + laceIndex, () =>
            {
            });

            //Right
            lace = "lace_r_" + laceIndex + "_" + index.ToString("D2") + ".png";
            pathLa = path + lace;
            Debug.Log("path: " + pathLa);
            ChangeClothByFrame(pathLa, armature, "lace_r_" + laceIndex, () =>
            {
            });
        }
    }

    void ResetShoes()
    {
        ChangeShoes(12);
    }

    /// <summary>
    /// Each of the three shoe parts loads a left and a right image. Left files are named
    /// shoes_&lt;part&gt;_&lt;index&gt; and right files shoes_&lt;part&gt;_r_&lt;index&gt;.
    /// </summary>
    void ChangeShoes(int index)
    {
        bool effectPlayed = false;
        for (int i = 0; i < 3; i++)
        {
            int partIndex = i + 1;
            string path = "game/Stage2/shoes_" + partIndex + "_";
            path += index.ToString("D2") + ".png";
            int slotIndex = partIndex;
            // Parts 2 and 3 swap slots: part 1 goes to slot 1, part 2 to slot 3 and part 3 to slot
            // 2. So index 4, part 2 loads shoes_2_04.png into shoes_l_3.
            if (partIndex == 2)
                slotIndex = 3;
            else if (partIndex == 3)
                slotIndex = 2;

            // Each pass on the left shoe has a callback; the first part loaded plays the effect,
            // once a change.
            ChangeClothByFrame(path, armature, "shoes_l_" + slotIndex, () =>
            {
                if (effectPlayed) return;
                effectPlayed = true;
                Transform parentNode = armature.transform.Find("slots/shoes_l_1");
                OnChangeEnd(parentNode);
            });

            path = "game/Stage2/shoes_" + partIndex + "_r_";
            path += index.ToString("D2") + ".png";

            ChangeClothByFrame(path, armature, "shoes_r_" + slotIndex, () =>
            {
            });
        }
    }

    /// <summary>
    /// Sets all five coat pieces to w_&lt;piece&gt;_&lt;index:D2&gt;.png and calls OnChangeEnd
    /// without the index-above-zero check the other Change methods use. AddCloth must have run
    /// first.
    /// </summary>
    void ChangeCoat(int index)
    {
        string path = "game/Stage2/";
        cloth.GetComponent<DynamicAsset>().url = path + "w_body_" + index.ToString("D2") + ".png";
        clothLeftForeArm.GetComponent<DynamicAsset>().url = path + "w_forearm_l_" + index.ToString("D2") + ".png";
        clothRightForeArm.GetComponent<DynamicAsset>().url = path + "w_forearm_r_" + index.ToString("D2") + ".png";
        clothRightArm.GetComponent<DynamicAsset>().url = path + "w_arm_r_" + index.ToString("D2") + ".png";
        clothLeftArm.GetComponent<DynamicAsset>().url = path + "w_arm_l_" + index.ToString("D2") + ".png";
        OnChangeEnd(cloth.transform);
    }
}
