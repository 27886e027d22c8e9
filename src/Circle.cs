/*
 * Drives one target wheel. SpawnCircle restores its pieces, sets Health, places pre-stuck knives
 * and coins at angles converted by Func.instance.GetPosiKnife, and starts the spin tween.
 * TakeKnife subtracts damage: the wheel either asks GamePlayCTl for the next knife or, at zero
 * health, breaks on a short delay. Breaking drops the knives and coins and swaps the intact pieces
 * for one of two fragment sets flung outward with random impulses. It then removes the wheel from
 * GamePlayCTl, advances the turn and recycles everything three seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Circle : MonoBehaviour
{
    public int ID;
    [SerializeField] private ParticleSystem _EffectHit;
    [SerializeField] private ParticleSystem _EffectBreak;
    [SerializeField] private bool _isBoss;
    public string NameBoss;
    /// <summary>
    /// _partCircles are the intact pieces; the two break lists are alternative fragment sets, and
    /// only their first three entries get a horizontal push.
    /// </summary>
    [SerializeField] private List<PartCircle> _partCircles;
    [SerializeField] private List<PartCircle> _PartBreak1;
    [SerializeField] private List<PartCircle> _PartBreak2;
    [SerializeField] private TweenRotation _tweenRotation;
    [SerializeField] private TweenPosition _tweenPosition;
    private bool _IsHaveData;
    [SerializeField] private AudioSource AudioSource;
    public Vector3 PrePosCircle;
    public int Health=1;
    [SerializeField] List<AudioClip> _AllAudioClip;
    /// <summary>
    /// These lists track spawned knives, coins and hit particles so teardown can return them to the
    /// pool.
    /// </summary>
    List<Knife> _AllKnifes=new List<Knife>();
    List<Coin> _AllCoin=new List<Coin>();
    List<ParticleSystem> _ALlParticle=new List<ParticleSystem>();
    [SerializeField] Color _color;
    [SerializeField] TweenScale _tweenScale;
    [Serializable]
    class PartCircle
    {
        /// <summary>
        /// Position and _Rotation store the local rest pose that _ResetCircle restores on every
        /// spawn.
        /// </summary>
        public GameObject part;
        public Vector3 Position;
        public Rigidbody _Rigi;
        public Vector3 _Rotation;
    }
    /// <summary>
    /// A null knife still deals damage without being tracked. For example, with Health 3 and
    /// TruHeath 1, Health becomes 2 and a new knife is requested; the hit that takes Health from 1
    /// to 0 starts DelayBreak instead.
    /// </summary>
    public void TakeKnife(Knife knife, Vector3 Posi,int TruHeath)
    {
        if (knife!=null)
            _AllKnifes.Add(knife);
        Health=Health-TruHeath;
        if(Health<=0)
            StartCoroutine(DelayBreak());
        
        else
            GamePlayCTl._instance.InstantiateKnife();
        // The hit particle plays on both branches; it is spawned under the pool object at half
        // scale and tinted with _color.
        ParticleSystem _Effect=_EffectHit.Spawn(ObjectPool._instance.transform, Posi);
        _Effect.transform.localScale=Vector3.one/2;
        _Effect.startColor=_color;
        _Effect.Play();
        _ALlParticle.Add(_Effect);
        // Restarting the scale tween from its beginning replays the pulse on every hit, even
        // mid-pulse.
        _tweenScale.ResetToBeginning();
        _tweenScale.enabled=true;
        GamePlayCTl._instance.HitEffect();

    }
    /// <summary>
    /// The default delay is tiny, but the yield moves the break to a later frame than the hit.
    /// </summary>
    IEnumerator DelayBreak(float delay=0.001f)
    {
        yield return new WaitForSeconds(delay);
        if(GamePlayCTl._instance._IsBonus&&GamePlayCTl._instance._ComeToBoss)
        {
            _AllKnifes.Remove(GamePlayCTl._instance.ShotKnifeBonus());
            GamePlayCTl._instance.ShotKnifeBonus();
        }
        _BreakCircle();
    }
    public void ResetCircle()
    {
        // Knives are null-checked and reparented to the pool before recycling; coins are recycled
        // without a null check.
        foreach(Knife knife in _AllKnifes)
        {
            if(knife!=null)
            {
                knife.transform.SetParent(ObjectPool._instance.transform);
                knife.gameObject.Recycle();
            }
        }
        foreach(Coin coin in _AllCoin)
        {
            coin.transform.SetParent(ObjectPool._instance.transform);
            coin.gameObject.Recycle();
        }
        // The wheel is recycled first, and the lists are emptied afterwards.
        this.gameObject.Recycle();
        _AllKnifes.Clear();
        _AllCoin.Clear();
    }
    void _BreakCircle()
    {
        foreach(Knife knife in _AllKnifes)
        {
            if(knife!=null)
            {
                knife.Down();
            }
        }
        if(Func.instance.Sound==1)
        {
            AudioSource.PlayOneShot(_AllAudioClip[0]);
        }
        if(_EffectBreak!=null)
            _EffectBreak.Play();
        GamePlayCTl._instance.PlaySoundKhen();
        GamePlayCTl._instance.RemoveCircle(this);

        foreach(PartCircle item in _partCircles)
        {
            item._Rigi.gameObject.SetActive(false);
        }
        // The integer overload excludes the maximum, so rand is 1 or 2 and picks one of the two
        // fragment sets.
        int rand=UnityEngine.Random.Range(1,3);
        switch(rand)
        {
            case 1:
            foreach(PartCircle item in _PartBreak1)
            {
                item.part.SetActive(true);
                item._Rigi.isKinematic=false;
                Vector3 angular=new Vector3(UnityEngine.Random.Range(-90,90),UnityEngine.Random.Range(-90,90),UnityEngine.Random.Range(-90,90));
                item._Rigi.angularVelocity=angular;
                float posix=0;
                float posiz=0;
                // The fragment's index in the list chooses its direction. Indices 0 and 1 push
                // diagonally in opposite directions, index 2 mixes the two, and any later entry
                // gets zero horizontal force.
                if(_PartBreak1.IndexOf(item)==0)
                {
                    posix=posiz=UnityEngine.Random.Range(-1f,-0.1f);
                }
                else if(_PartBreak1.IndexOf(item)==1)
                {
                    posix=posiz=UnityEngine.Random.Range(0f,1.1f);
                }
                else if(_PartBreak1.IndexOf(item)==2)
                {
                   posix=UnityEngine.Random.Range(-1f,-0.1f);
                   posiz=UnityEngine.Random.Range(0f,1.1f);
                }
                 // Example: posix = posiz = -0.5 gives x and z of -400 and an upward y between 150
                 // and 300 as an impulse.
                 Vector3 _Force=new Vector3(posix*800,UnityEngine.Random.Range(1f,2f)*150,posiz*800);
                
                item._Rigi.AddForce(_Force,ForceMode.Impulse);
                item._Rigi.gameObject.layer=20;
            }
            break;
            case 2:
            foreach(PartCircle item in _PartBreak2)
            {
                item.part.SetActive(true);
                item._Rigi.isKinematic=false;
                Vector3 angular=new Vector3(UnityEngine.Random.Range(-90,90),UnityEngine.Random.Range(-90,90),UnityEngine.Random.Range(-90,90));
                item._Rigi.angularVelocity=angular;
                float posix=0;
                float posiz=0;
                  if(_PartBreak2.IndexOf(item)==0)
                {
                    posiz=UnityEngine.Random.Range(-1f,-0.1f);
                    posix=UnityEngine.Random.Range(0f,1.1f);
                }
                else if(_PartBreak2.IndexOf(item)==1)
                {
                    posix=posiz=UnityEngine.Random.Range(0f,1.1f);
                }
                else if(_PartBreak2.IndexOf(item)==2)
                {
                   posix=posiz=UnityEngine.Random.Range(-1f,-0.1f);
                }
                Vector3 _Force=new Vector3(posix*800,UnityEngine.Random.Range(1f,2f)*150,posiz*800);
                
                item._Rigi.AddForce(_Force,ForceMode.Impulse);
                item._Rigi.gameObject.layer=20;
            }
            break;
        }
        foreach(Coin coin in _AllCoin)
        {
            coin.Down();
        }
        // Stops the spin tween, then schedules the three-second cleanup and advances the turn
        // after the wheel has been removed from GamePlayCTl.
        _tweenRotation.enabled=false;
        StartCoroutine(Recycle());
        GamePlayCTl._instance.NextTurn();
    }
    public void SpawnCircle(int Heath,AnimationCurve animationCurve, float duration,int layer,float y,List<int> angle,Knife knifePrefabs,List<int> AngleCoin,Coin coinPrefabs,UITweener.Style style)
    {
        Health=Heath;
        _tweenRotation.animationCurve=animationCurve;
        _tweenRotation.style=style;
        _tweenRotation.duration=duration;
        _tweenRotation.to=new Vector3(0,y,0);
        _tweenRotation.enabled=false;
        // _ResetCircle restores the pieces and zeroes the wheel's rotation before any knife or
        // coin is parented to it.
        _ResetCircle(layer);
        _AllKnifes.Clear();
        _AllCoin.Clear();
        for(int i=0;i<angle.Count;i++)
        {
            // GetPosiKnife gives the local position for an angle; the next line keeps its x/z and
            // pins the knife to a fixed local height.
            Knife knife=knifePrefabs.Spawn(transform,Func.instance.GetPosiKnife(angle[i]));
            knife.transform.localPosition=new Vector3(knife.transform.localPosition.x,0.004169774f,knife.transform.localPosition.z);
            // The assignment writes the negated angle back into the caller's list, so the list
            // passed in is changed.
            knife.transform.localEulerAngles=new Vector3(0,angle[i]=angle[i]*-1,180);
            knife.SpawnWhenSetAngle();
            _AllKnifes.Add(knife);
        }
        for(int i=0;i<AngleCoin.Count;i++)
        {
            Coin coin=coinPrefabs.Spawn(transform);
            coin.SpawnCoin();
            coin.transform.localPosition=new Vector3(Func.instance.GetPosiKnife(AngleCoin[i]).x, 0.00271f,Func.instance.GetPosiKnife(AngleCoin[i]).z);
            _AllCoin.Add(coin);
            // Only the coins get the given layer; the spawned knives keep their own.
            coin.gameObject.layer=layer;
            coin.transform.localEulerAngles=new Vector3(90,0,0);
        }
        RoateCircle();
    }
    
    public void RoateCircle()
    {
        _tweenRotation.ResetToBeginning();
        _tweenRotation.enabled=true;
        _tweenRotation.PlayForward();
    }
    /// <summary>
    /// Every piece returns to its stored pose as kinematic. Intact pieces are shown and both
    /// fragment sets are hidden, which undoes a previous break.
    /// </summary>
    private void _ResetCircle(int layer)
    {
        
        if(!_IsHaveData)
        {
            _IsHaveData=true;
        }
        foreach(PartCircle item in _partCircles)
        {
            item.part.layer=layer;
            item.part.transform.localPosition=item.Position;
            item.part.transform.localEulerAngles=item._Rotation;
            item._Rigi.isKinematic=true;
            item.part.SetActive(true);
        }
        foreach(PartCircle item in _PartBreak1)
        {
            item.part.layer=layer;
            item.part.transform.localPosition=item.Position;
            item.part.transform.localEulerAngles=item._Rotation;
            item._Rigi.isKinematic=true;
            item.part.SetActive(false);
        }
        foreach(PartCircle item in _PartBreak2)
        {
            item.part.layer=layer;
            item.part.transform.localPosition=item.Position;
            item.part.transform.localEulerAngles=item._Rotation;
            item._Rigi.isKinematic=true;
            item.part.SetActive(false);
        }
        transform.localEulerAngles=Vector3.zero;
    }
    IEnumerator Recycle()
    {
        // The three-second wait gives fragments, falling coins and particles time to play out
        // before the objects go back to the pool.
        yield return new WaitForSeconds(3);
        foreach(ParticleSystem par in _ALlParticle)
        {
            par.gameObject.Recycle();
        }
        foreach(Coin coin in _AllCoin)
        {
            coin.Recycle();
        }
        _AllCoin.Clear();
        _ALlParticle.Clear();
        this.gameObject.Recycle();

    }
    public void MoveTween(Vector3 to)
    {
        // Starts from the current local position, so a move can begin wherever the wheel is.
        _tweenPosition.from=transform.localPosition;
        _tweenPosition.to=to;
        _tweenPosition.ResetToBeginning();
        _tweenPosition.PlayForward();
    }
    public void SetEndTween()
    {
        // Outside bonus mode, the end of the move tween triggers EndTween, which requests the next
        // knife.
        if(!GamePlayCTl._instance._IsBonus)
            _tweenPosition.SetOnFinished(EndTween);
    }
    public void EndTween()
    {
        GamePlayCTl._instance.InstantiateKnife();
        _tweenPosition.RemoveOnFinished(new EventDelegate(EndTween));
    }
}
