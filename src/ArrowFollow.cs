/*
 * Gives an object named Camera1 under an arrow a small side-to-side sway. Start always plays a
 * short DOTween sway on local X. When GameManager has no target, Start also picks a random
 * direction and sets CanGo, so FixedUpdate swings x between about -0.06 and 0.06 and writes it to
 * both local X and Y. WaitToChangeStatus clears CanGo once the parent Arrow stops firing.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class ArrowFollow : MonoBehaviour
{
    int b = 1;
    int c = -1;

    bool CanGo;
    int num;
    float x = 0;
    
    void Start()
    {
        if (transform.name == "Camera1")
        {
            if (!GameManager.Instance.HaveTarget)
            {
                CanGo = true;
                StartCoroutine(WaitToChangeStatus());
                // Random.Range with int bounds excludes the upper one, so num is 0 or 1; when a
                // target exists, num keeps its default 0.
                num = Random.Range(0, 2);
            }

            if (num == 0)
            {
                transform.DOLocalMoveX(-0.05f, 0.4f).SetEase(Ease.Linear).OnComplete(delegate ()
                {
                    transform.DOLocalMoveX(0.05f, 0.6f).SetEase(Ease.Linear);
                });
            }
            else
            {
                transform.DOLocalMoveX(0.05f, 0.4f).SetEase(Ease.Linear).OnComplete(delegate ()
                {
                    transform.DOLocalMoveX(-0.05f, 0.6f).SetEase(Ease.Linear);
                });
            }
        }
    }

    IEnumerator WaitToChangeStatus()
    {
        yield return new WaitUntil(delegate ()
        {
            return !transform.parent.GetComponent<Arrow>()._isFiring;
        });

        Debug.LogError(transform.parent.localPosition);
        CanGo = false;
    }

    void FixedUpdate()
    {
        if (CanGo)
        {
            if (num == 0)
            {
                // At 0.0016 per fixed step, x reaches 0.0608 after 38 steps from zero, and then
                // the direction reverses.
                x += (b * 0.0016f);

                if (x >= 0.06f)
                {
                    b = -1;
                }

                if (x <= -0.06f)
                {
                    b = 1;
                }
            }
            else
            {
                x += (c * 0.0016f);

                if (x >= 0.06f)
                {
                    c = -1;
                }

                if (x <= -0.06f)
                {
                    c = 1;
                }
            }

            transform.localPosition = new Vector3(x, x, -1);
        }
    }
}
