/*
 * Drives one timed tap target. Play shrinks the circle child to zero over the given time, and if
 * that tween finishes, the ball counts as missed; OnSingleClick counts a tap before then as a hit.
 * Both paths hide the ball, play the particle effect, raise their callback with this object and
 * remove the line object found beside it under the parent. Play must run first, because its call
 * to Init finds the children that OnSingleClick uses.
 */
using UnityEngine;
using DG.Tweening;

public class Ball : MonoBehaviour {

    public System.Action<GameObject> onFailed;

    public System.Action<GameObject> onSuccess;

    GameObject circle;

    GameObject particle;

    GameObject ball;
    GameObject line;

    /// <summary>
    /// Handle to the shrink tween; a tap kills it, and in DOTween a killed tween does not run its
    /// OnComplete, so the miss path is skipped.
    /// </summary>
    Tweener scale;

    // Use this for initialization
    void Start () {
	
	}

    // Update is called once per frame
    void Update () {
	
	}

    void Init()
    {
        ball = transform.Find("ball").gameObject;
        circle = transform.Find("circle").gameObject;
        particle = transform.Find("Dec").gameObject;
        if(transform.parent.Find("line") != null)
        {
            line = transform.parent.Find("line").gameObject;
        }
    }

    public void Play(float time)
    {
        Init();
        scale = circle.transform.DOScale(Vector3.zero, time).OnComplete(() =>
        {
            ball.SetActive(false);
            particle.GetComponent<Particle2DSystem>().Play();
            if (onFailed != null)
            {
                onFailed(gameObject);
            }
            ScheduleManager.Schedule(() =>
            {
                GameObject.Destroy(gameObject);
            }, 3);
            if(line != null)
            {
                DestroyImmediate(line);
                line = null;
            }
        });
    }

    public void OnSingleClick(GameObject go)
    {
        InteractionUtile.instance.DisableTouchAndCollider(go);
        particle.GetComponent<Particle2DSystem>().Play();
        ball.SetActive(false);
        circle.SetActive(false);
        scale.Kill();
        if (onSuccess != null)
        {
            onSuccess(gameObject);
        }
        ScheduleManager.Schedule(() =>
        {
        }, 3);
        if (line != null)
        {
            line.SetActive(false);
            GameObject.Destroy(line);
            line = null;
        }
    }
}
