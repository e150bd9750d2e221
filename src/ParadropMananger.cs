/*
 * Moves this object along local X for 60 seconds and destroys it when that slide completes, while
 * a chain of tweens swings its Y rotation back and forth. StopMove, called from outside, hides and
 * disables the object, plays both particle systems and kills both tweens. It then runs a coroutine
 * that credits half the current level's copper reward as gold and shows it for 1.5 seconds. Update
 * copies the swung angle into the transform every frame.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ParadropMananger : TweenStateBasic
{
    private Sequence sequence;
    public MeshRenderer MeshRenderer;
    public BoxCollider BoxCollider;
    public ParticleSystem ParticleSystem;
    public ParticleSystem baoza;
    public Text Coins_Text;
    public Image Coins_image;
    public Image flash_image;
    public Canvas canvas;
    private Tween trX;
    private Tween trY;
    private float yy;
    private float Y1=-100F;
    private float Y2 = -80F;
    private float ro = -80F;
    void Awake()
    {
        StartMove();
    }
    void Start()
    {
        // trX already exists here because Awake, which calls StartMove, runs before Start.
        tweens.Add(trX);
        TweenMananger.AddTwensEvent(this);



        Coins_image.gameObject.SetActive(false);
        Coins_Text.gameObject.SetActive(false);
    }

    public void StartMove()
    {
        trX = transform.DOLocalMoveX(100, 60).OnComplete(delegate
        { 
            Destroy(gameObject);
        });

        Rotate();
    }

    public void Rotate()
    { 
        
        // yy starts at 0, so the first call picks Y1 (-100) and the next picks Y2 (-80). This
        // gives an endless swing of ro between -80 and -100 degrees, 2.5 seconds per leg.
        yy = (yy<= Y1) ? Y2 : Y1;  

       trY= DOTween.To(() => ro, x => ro = x, yy, 2.5F).SetAutoKill(true).SetEase(Ease.InOutSine).OnComplete(delegate
        {
            Rotate();
        });
        tweens.Add(trY);
    }

    private void Update()
    {
        // The swing lives in ro, not in the transform, so it is applied here while X and Z stay as
        // they are.
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, ro, transform.localEulerAngles.z);
        flash_image.transform.Rotate(new Vector3(0, 0, -1));
    }

    public bool StopMove()
    {
        MeshRenderer.enabled = false;
        BoxCollider.enabled = false;
         ParticleSystem.Play();
        baoza.Play();
        // Killing trX stops it without running its OnComplete, so the Destroy of this object does
        // not happen after a hit.
        trY.Kill();
        trX.Kill();
        StartCoroutine(setAddCoins());
        return true;
    }

    IEnumerator setAddCoins()
    {  
        AudioManager.Instance.PlaySound(AudioType.kongtou, null, 0);   
        // NowLevel is 1-based, hence the -1 index. Integer division drops the remainder, e.g. a
        // Copper of 25 gives 12.
        int coin = GameManager.Instance.ReadStageRewardList[GameManager.Instance.NowLevel - 1].Copper/2;
        Coins_Text.text = "+" + coin.ToString();
        SaveData.Instance.PlayerGold += coin;
        // The canvas's Z angle takes the object's current local Y rotation.
        canvas.transform.localEulerAngles=new Vector3(0,-90,transform.localEulerAngles.y);
        Coins_image.gameObject.SetActive(true);
        Coins_Text.gameObject.SetActive(true);
        flash_image.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.5F);
        canvas.gameObject.SetActive(false);

        yield break;
    }

}
