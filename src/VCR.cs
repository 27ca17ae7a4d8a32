/*
 * Records gameplay as a folder of numbered JPEG frames, builds a video from them and can preview
 * them. Record starts a coroutine that renders vcrCamera into a render texture and saves a frame
 * about every 0.3 seconds until Stop clears the flag and stores the elapsed time. SaveOriData
 * moves the frame folder and sets finalVideoDir. SaveVideo reads the frames back, writes an MJPG
 * AVI through OpenCV and hands it to a native plugin. PreviewVideo loops the frames into a sprite.
 */
using Plugin_Ext;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using OpenCVForUnity;
using System.IO;
using API;

public class VCR : MonoBehaviour
{

    private bool recording = false ;
    public Camera vcrCamera ;
    private float startTime = 0;
    private float endTime = 0;

    /// <summary>
    /// Static, so the duration measured by Stop is shared across instances; PlayVideo divides the
    /// frame count by it to get the preview rate.
    /// </summary>
    private static float videoLength = 0;
    private UnityAction onRecordEnd = null ;

    public UnityAction OnRecordEnd
    {
        set { this.onRecordEnd = value; }
        get { return onRecordEnd; }
    }
    private UnityAction<float> onRecord = null; 

    public UnityAction<float> OnRecord
    {
        set { this.onRecord = value; }
        get { return onRecord; }
    }
    string mp4Path = string.Empty;
    string dir = string.Empty;
    /// <summary>
    /// Read from GameData.instance when the component is created; CreateVideo replaces it with the
    /// size of the first saved frame.
    /// </summary>
    Size frameSize = GameData.instance.videoFrameSize;
    string finalVideoDir;
    int currentFrame = 0;
    float timeAdd = 0;
    int frameCount = 0;

    int fps = 0;


    Texture2D lastTexture = null;
    bool previewing;
    GameObject previewer;

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Record()
    {
		recording = true ;
		StartCoroutine(CaptureFrames()); 
        startTime = Time.time;
    }

    public void Stop(){
		recording = false ;	
        endTime = Time.time;
        // Adds half a second to the measured span; e.g. Record at 10.0 s and Stop at 14.0 s gives
        // 4.5.
        videoLength = endTime - startTime + .5f;
        startTime = endTime = 0;
    }

	public IEnumerator CaptureFrames(){
    	string dir = GameData.instance.getVideoSaveDir() ;

        // Clears frames from an earlier recording so numbering restarts at zero and stale files
        // don't enter the *.jpg counts.
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
        Directory.CreateDirectory(dir);

        int frameCount = 0;

        Rect captureRect = new Rect(0, 0, Screen.width, Screen.height);
        GameData.instance.frameSize = new Size(captureRect.width, captureRect.height);
        Size videoFrameSize = GameData.instance.videoFrameSize;

		Debug.Log("CaptureFrames begin");

		RenderTexture rt = new RenderTexture((int)videoFrameSize.width,(int)videoFrameSize.height,0);
        Texture2D t = new Texture2D((int)videoFrameSize.width, (int)videoFrameSize.height, TextureFormat.RGB24, false);
        // From here on the camera renders into rt; the Render call gives the first read some
        // content.
        vcrCamera.targetTexture = rt;
        vcrCamera.Render();
		while(recording){
			RenderTexture.active = rt;
			// Reads a block the size of videoFrameSize from rt; captureRect supplies only the
			// origin, which is zero.
			Rect readRect = new Rect(captureRect.x, captureRect.y, (int)videoFrameSize.width, (int)videoFrameSize.height);
			t.ReadPixels(readRect, 0, 0, false);
			t.Apply();
			byte[] bytes = t.EncodeToJPG();

            // The path is the directory string plus the index, e.g. frame 12 becomes dir +
            // "12.jpg", so the directory string is expected to end with a separator.
            string path = dir + frameCount + ".jpg";
            File.WriteAllBytes(path, bytes);
			// The wait lets the scene keep running between captures; at this interval a 5-second
			// recording gives about 17 frames.
			yield return new WaitForSeconds(0.3f);
			frameCount++;
			RenderTexture.active = null;
			Resources.UnloadUnusedAssets();
		}
		vcrCamera.targetTexture = null;
		Destroy(rt);
		Destroy(t);

		Debug.Log("CaptureFrames end");
        Debug.Log("frameCount: " + frameCount);
        if (OnRecordEnd != null)
        {
            OnRecordEnd();
        }
	}

    /// <summary>
    /// Converts the world positions of LeftBottom and RightTop to screen pixels and clamps them to
    /// the screen: a negative origin coordinate becomes 0, and a corner past the edge makes the
    /// size run to that edge, e.g. p1.x of 100 with p2.x beyond a 1080-wide screen gives a width of
    /// 980.
    /// </summary>
    Rect GetCaptureRect()
    {
        GameObject leftBottom = GameObject.Find("LeftBottom");
        GameObject rightTop = GameObject.Find("RightTop");


        Vector3 p1 = vcrCamera.WorldToScreenPoint(leftBottom.transform.position);
        p1.x = p1.x < 0 ? 0 : p1.x;
        p1.y = p1.y < 0 ? 0 : p1.y;

        Vector3 p2 = vcrCamera.WorldToScreenPoint(rightTop.transform.position);
        float w = p2.x > Screen.width ? (Screen.width - p1.x) : (p2.x - p1.x);
        float h = p2.y > Screen.height ? (Screen.height - p1.y) : (p2.y - p1.y);
        Debug.Log("Ori: " + p1.x + ", " + p1.y + "width: " + w + " height: "+ h);
        Debug.Log("Screen size: width " + Screen.width + " hegiht " + Screen.height);
        return new Rect(p1.x, p1.y, w, h);
    }

    public void SaveVideo()
    {
        StartCoroutine(CreateVideo());
    }

    /// <summary>
    /// Renames the current frame folder to the folder for index, replacing any folder already
    /// there, and keeps it as finalVideoDir for the plugin paths.
    /// </summary>
    public void SaveOriData(int index)
    {
        string oriDir = GameData.instance.getVideoSaveDir();
        string dir = GameData.instance.getVideoSaveDir(index);

        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
        Directory.Move(oriDir, dir);
        finalVideoDir = dir;
    }
	private IEnumerator CreateVideo(){
        string frameDir = GameData.instance.getVideoSaveDir();
        // Counts frames by their *.jpg files, then loads 0.jpg only to learn the real frame size
        // for the writer.
        int frameCount = Directory.GetFiles(frameDir, "*.jpg").Length;
        Debug.Log("createVideo begin");
        if (frameCount > 0)
        {
            string imgPathTmp = "file://" + frameDir + 0 + ".jpg";
            bool frameSizeGot = false;
            using (WWW wwwTmp = new WWW(imgPathTmp))
            {
                yield return wwwTmp;
                if (wwwTmp.error != null)
                {
                    Debug.Log("createVideo error: " + wwwTmp.error);
                    yield break;
                }
                else if (wwwTmp.isDone)
                {
                    frameSize = new Size(wwwTmp.texture.width, wwwTmp.texture.height);
                    frameSizeGot = true;
                }
            }
            yield return new WaitUntil(() => frameSizeGot);

            GameData.instance.generateVideoName();
            string path = GameData.instance.getOriVideoSavePath();
            // Writes Motion-JPEG at 6 frames per second with the size taken from 0.jpg, whatever
            // rate the frames were captured at.
            VideoWriter videoWriter = new VideoWriter(path, VideoWriter.fourcc('M', 'J', 'P', 'G'),
                6, frameSize);
            Texture2D lastTexture = null;
            int counter = 0;
            for (int i = 0; i < frameCount; ++i)
            {
                Mat mat = new Mat((int)frameSize.height, (int)frameSize.width, CvType.CV_8UC4);
                string imgPath = "file://" + frameDir + i + ".jpg";
                using (WWW www = new WWW(imgPath))
                {
                    yield return www;
                    if (www.error != null)
                    {
                        Debug.Log("createVideo error: " + www.error);
                    }
                    else if (www.isDone)
                    {
                        Texture2D texture = www.texture;
                        Utils.texture2DToMat(texture, mat);
                        videoWriter.write(mat);
                        if (lastTexture != null)
                        {
                            DestroyImmediate(lastTexture);
                        }
                        lastTexture = texture;
                        counter++;
                        if (OnRecord != null)
                        {
                            // Progress is loaded frames over the total, e.g. 10 of 40 gives 0.25;
                            // a frame that fails to load is not counted, so progress can end below
                            // 1.
                            OnRecord(counter * 1f / frameCount);
                        }
                    }
                }
                mat.Dispose();
            }
            videoWriter.release();
            Debug.Log("createVideo end");
            if (OnRecordEnd != null)
            {
                OnRecordEnd();
            }
            yield return new WaitForSeconds(1);

            mp4Path = finalVideoDir + GameData.instance.getVideoName() + ".mp4";

            string extName = ".avi";

            // Both branches use finalVideoDir plus getVideoName plus .avi. On Android and iOS the
            // plugin converts that AVI into mp4Path, while the macOS editor saves the AVI
            // directly.
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                PluginManager.Instance.sharePlugin.SetGameObjectNameForVideo(transform.gameObject.name);
                PluginManager.Instance.sharePlugin.Avi2Mp4(finalVideoDir + GameData.instance.getVideoName() + extName, mp4Path);

            }
            else if (Application.platform == RuntimePlatform.OSXEditor)
            {
                PluginManager.Instance.sharePlugin.SetGameObjectNameForVideo(transform.gameObject.name);
                PluginManager.Instance.sharePlugin.SaveVideo(finalVideoDir + GameData.instance.getVideoName() + extName, "Video");
            }
        }

	}

    /// <summary>
    /// Asks for permission first. Only when it is granted is mp4Path saved under "Video"; a denial
    /// shows the failure alert only on iOS.
    /// </summary>
    void ExecFFmpegBinaryFinish(string message)
    {
        PluginManager.Instance.OnPermissionAction = (bool value, string code) =>
        {
            if (value)
            {
                PluginManager.Instance.sharePlugin.SaveVideo(mp4Path, "Video");
            }
            else
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    OnSaveVideoFailed();
                }
            }
        };
        PluginManager.Instance.RequestPermission();
    }

    public void PreviewVideo()
    {
        previewing = true;
        StartCoroutine(PlayVideo());
    }
    public void StopPreviewVideo()
    {
        previewing = false;
    }
    private IEnumerator PlayVideo()
    { 
        dir = GameData.instance.getVideoSaveDir();
        frameCount = Directory.GetFiles(dir, "*.jpg").Length;
        // Frames over recorded seconds, truncated; e.g. 17 frames over 4.5 s gives fps 3, so spf
        // is 1.0.
        fps = (int)(frameCount / videoLength);
        Debug.Log("fps : " + fps);
        float spf = 1.0f / fps * 3; //3倍速

        previewer = GameObject.Find("previewer");

        bool changedFrame = false;
        while (previewing)
        {
            // Advances before loading, so the first preview shows frame 1 and wraps to 0 after the
            // last frame; later previews resume where the last one stopped.
            ++currentFrame;
            changedFrame = true;
            if (currentFrame >= frameCount)
            {
                currentFrame = 0;
            }

            yield return new WaitForEndOfFrame();

            // Only the texture of the previous frame is destroyed explicitly; unloading on each
            // pass frees sprites from earlier frames that are no longer referenced.
            Resources.UnloadUnusedAssets();
            string imgPath = "file://" + dir + currentFrame + ".jpg";
            using (WWW www = new WWW(imgPath))
            {
                yield return www;
                if (www.error != null)
                {
                    Debug.Log("playVideo error: " + www.error);
                }
                else if (www.isDone)
                {
                    Texture2D texture = www.texture;
                    Rect rect = new Rect(0, 0, texture.width, texture.height);
                    Sprite sp = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
                    SpriteRenderer spr = previewer.GetComponent<SpriteRenderer>();
                    if (spr != null)
                    {
                        spr.sprite = sp;
                    }
                    Image img = previewer.GetComponent<Image>();
                    if (img != null)
                    {
                        img.sprite = sp;
                    }
                    if (lastTexture != null)
                    {
                        DestroyImmediate(lastTexture);
                    }
                    lastTexture = texture;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnSaveVideoFailed(){
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }

    private void OnSaveVideoSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Video saved in album.");
    }
}
