/*
 * Copies a hidden template object beside itself, one copy every waittime seconds, until ClonePool
 * holds length copies. The timer pauses while GameManager reports a camera change. With
 * NeedContinueClone set, cloning resumes once ClonePool is empty again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class CloneScript : MonoBehaviour 
{
    public int length;
    public float waittime;
    public GameObject NeedCloneObj;
    public List<GameObject> ClonePool;
    public bool NeedContinueClone;

    float time;
    
    void Start () 
    {
        if (NeedCloneObj.activeSelf)
        {
            NeedCloneObj.SetActive(false);
        }

        ClonePool = new List<GameObject>();
        time = waittime;
        StartCoroutine("WaitToClone");
    }

    IEnumerator WaitToClone()
    {
        while (true)
        {
            if (!GameManager.Instance.IsCameraChange)
            {
                // time starts at waittime so the first clone appears at once.
                time += Time.deltaTime;

                if (time >= waittime)
                {
                    time = 0;
                    GameObject go = Instantiate(NeedCloneObj, NeedCloneObj.transform.parent);
                    go.transform.localPosition = NeedCloneObj.transform.localPosition;
                    go.transform.localEulerAngles = NeedCloneObj.transform.localEulerAngles;
                    go.transform.localScale = NeedCloneObj.transform.localScale;
                    go.SetActive(true);
                    ClonePool.Add(go);
                }

                // The count is checked after cloning, so length 0 still makes one copy. Length 3
                // with waittime 2 makes copies at about 0, 2 and 4 s.
                if (ClonePool.Count >= length)
                {
                    StopCoroutine("WaitToClone");

                    if (NeedContinueClone)
                    {
                        StartCoroutine(waitToContinueClone());
                    }
                    break;
                }
            }

            yield return null;
        }
    }

    IEnumerator waitToContinueClone()
    {
        yield return new WaitUntil(delegate ()
        {
            return ClonePool.Count == 0;
        });

        // time is still 0 from the last copy, so the first copy after a restart waits a full
        // waittime. Starting by name lets the name-based StopCoroutine above stop it.
        StartCoroutine("WaitToClone");
    }
}
