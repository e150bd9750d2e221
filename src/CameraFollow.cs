/*
 * Drives a camera placed under an Arrow, with behaviour chosen by the camera's name. Every timing
 * is 0.78 s or a share of it, multiplied by CameraSpeed and index, and both are 1 for Npc arrows.
 * FollowCamera1 sweeps in while looking at the arrow. FollowCamera2 swings and pulls back, then
 * glides to the FollowObj child. Any other camera detaches to stay behind and later jumps to a new
 * spot. StopAllActive kills the pooled tweens and, for FollowCamera2, restarts the glide.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraFollow : MonoBehaviour
{   
    public void StopAllActive()
    {
        for (int i = 0; i < tPool.Count; i++)
        {
            tPool[i].Kill();
        }

        if (transform.name == "FollowCamera2")
        {
            tt.Kill();

            if (haveGo)
            {
                tt1.Kill();
                // The move toward FollowObj is restarted after a 0.3 s delay.
                haveGo = false;
                StopCoroutine("waitToChangeObjPos");
                StartCoroutine("waitToChangeObjPos");
            }
            else
            {
                // A coroutine still pending from Start is not stopped here, but the haveGo check
                // lets only the first one to finish start the glide.
                StartCoroutine("waitToChangeObjPos");
            }
        }
    }
    

    Tween tt;
    Tween tt1;
    GameObject obj;
    Transform parent;
    Arrow arrow;
    bool lookAtArrow;
    float CameraSpeed;
    float index;
    bool haveGo;

    List<Tween> tPool = new List<Tween>();

    void Start()
    {
        arrow = transform.parent.GetComponent<Arrow>();

        if (arrow.GetArrow == GamEnum.ArrowType.Npc)
        {
            CameraSpeed = 1;
            index = 1;
        }
        else
        {
            // For example, CameraSpeed 1.5 and DistanceIndex 2 make the main sweep 0.78 × 3 = 2.34
            // s.
            CameraSpeed = GameManager.Instance.CameraSpeed;
            index = GameManager.Instance.DistanceIndex;
        }

        if (transform.name == "FollowCamera1")
        {
            transform.localPosition = new Vector3(0.3f, 0.2f, -1.8f);
            // While lookAtArrow is true, Update keeps the camera looking at the arrow. The
            // OnComplete below clears it.
            lookAtArrow = true;

            tPool.Add(transform.DOLocalMoveX(-0.1f, 0.78f * CameraSpeed * index).SetEase(Ease.Linear));
            tPool.Add(transform.DOLocalMoveZ(-1, 0.78f * CameraSpeed * index).SetEase(Ease.InQuad));
            tPool.Add(transform.DOLocalMoveY(0.1f, 0.78f * CameraSpeed * index).SetEase(Ease.Linear).OnComplete(()=> 
            {
                lookAtArrow = false;

                if (GameManager.Instance.NowTargetName == "Tu"
                    && GameManager.Instance.SetamePattern != GamEnum.GamePattern.PvpClassic && GameManager.Instance.SetamePattern != GamEnum.GamePattern.PvpRace)
                {
                    // Moving under ArrowPool stops the camera following the arrow. It also ends
                    // the LookAt in Update, which needs the arrow as parent.
                    transform.SetParent(ArrowController.Instance.ArrowPool.transform);
                }
            }));
        }
        else if (transform.name == "FollowCamera2")
        {
            // FollowObj is nudged once per FollowCamera2 start, then cached as the glide
            // destination.
            transform.parent.Find("FollowObj").localPosition = transform.parent.Find("FollowObj").localPosition + new Vector3(-0.01f, 0.01f, -0.5f);
            obj = transform.parent.Find("FollowObj").gameObject;

            transform.localEulerAngles = new Vector3(10, 30, 0);
            transform.localPosition = new Vector3(-0.5f, 0.3f, -0.5f);

            tPool.Add(DOTween.To(() => transform.localEulerAngles, x => transform.localEulerAngles = x, Vector3.zero, 0.78f * CameraSpeed * index).SetEase(Ease.Linear));
            tPool.Add(transform.DOLocalMoveX(-0.01f, 0.78f * CameraSpeed * index).SetEase(Ease.Linear));
            tPool.Add(transform.DOLocalMoveY(0.01f, 0.78f * CameraSpeed * index).SetEase(Ease.Linear));
            // The Z pull-back takes 0.54 of the time and the settle to -2 takes 0.22 more, about
            // the same span as the rotation.
            tPool.Add(transform.DOLocalMoveZ(-2.5f, 0.54f * CameraSpeed * index).SetEase(Ease.Linear).OnComplete(()=> 
            {
                tt = transform.DOLocalMoveZ(-2, 0.22f * CameraSpeed * index).SetEase(Ease.OutQuad).OnComplete(() => 
                {
                    StartCoroutine("waitToChangeObjPos");
                });
            }));
        }
        else
        {
            // Subtracting (0.05, -0.05, 1) moves the camera left, up and back. Detaching with
            // SetParent's default world-pose keeping leaves it in place while the arrow moves on.
            transform.localPosition = transform.localPosition - new Vector3(0.05f, -0.05f, 1);
            Vector3 t = transform.localPosition - new Vector3(0, 0, 0.3f);
            parent = transform.parent;
            transform.SetParent(ArrowController.Instance.ArrowPool.transform);
            StartCoroutine(waitToRecover(t));
        }
    }

    void Update()
    {
        if (lookAtArrow && transform.parent == arrow.transform)
        {
            transform.LookAt(arrow.transform);
        }
    }

    IEnumerator waitToChangeObjPos()
    {
        yield return new WaitForSeconds(0.3f);

        if (!haveGo)
        {
            haveGo = true;
            tt1 = transform.DOLocalMove(obj.transform.localPosition, 0.5f * CameraSpeed * index).SetEase(Ease.Linear);
        }
    }

    IEnumerator WaitToChangeStatus()
    {
        yield return new WaitUntil(delegate ()
        {
            return !transform.parent.GetComponent<Arrow>()._isFiring;
        });

        for (int i = 0; i < tPool.Count; i++)
        {
            if (tPool[i].IsPlaying())
            {
                tPool[i].Kill();
            }
        }

        tt.Kill();
    }

    IEnumerator waitToRecover (Vector3 start)
    {
        yield return new WaitForSeconds(0.78f * CameraSpeed * index);

        // Reattaching first makes the next local position relative to the arrow's current pose.
        // From local (0, 0, 0), the camera lands at (-0.1, 0, -2.1), turned 5 degrees further in
        // yaw, before it detaches again.
        transform.SetParent(parent);
        transform.localPosition = start - new Vector3(0.05f, 0.05f, 0.8f);
        transform.localEulerAngles = transform.localEulerAngles + new Vector3(0, 5, 0);
        transform.SetParent(ArrowController.Instance.ArrowPool.transform);
    }
}
