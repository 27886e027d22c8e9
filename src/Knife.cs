/*
 * Drives one thrown knife from pooled spawn to its end: it sits kinematic after ResetKnife or
 * SpawnWhenSetAngle, and Shot pushes it downward. Its first collision after Shot decides the
 * outcome. Hitting another knife flings it away, spawns an effect and calls GamePlayCTl.Lose.
 * Hitting a wall hands it to GamePlayCTl.TakeKnife, and it either sticks to the circle or, in
 * bonus mode, slows time until _LoopBonus hits end the bonus. One of the init methods must run
 * before Shot, because Shot uses the cached Rigidbody without a null check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class Knife : MonoBehaviour
{
    public int ID;
    private Rigidbody _rigi;
    private Collider _collider;
    [SerializeField]
    private TrailRenderer _Trail;
    private bool _isHit;
    /// <summary>
    /// While true, OnCollisionEnter ignores contacts; only Shot clears it, and SpawnWhenSetAngle,
    /// Stop and the first collision set it.
    /// </summary>
    private bool _IsHitWall;
    private bool _IsHitKnife;
    private AudioSource _audioSource;
    [SerializeField]
    private List<AudioClip> AllAudioClip;
    [SerializeField]
    private ParticleSystem _EffectHitKnife;
    private bool _isPlay;

    public TweenPosition _tweenPositionThisKnife;
    [SerializeField]
    private GameObject _Knife;
    /// <summary>
    /// These three tweens are cached by ResetKnife only when _Knife is assigned, and _AnimSlow
    /// needs them.
    /// </summary>
    private TweenScale _tweenScaleKnife;
    private TweenRotation _tweenRotationKnife;
    private TweenPosition _tweenPositionKnife;

    [SerializeField]
    private ParticleSystem EffectBurn;
    private Vector3 _DfScaleParticle;

    void OnTriggerEnter(Collider other)
    {
        // Awards 2 coins and lets the coin cut itself against this knife's transform; assumes the
        // tagged object has a Coin component.
        if (other.gameObject.tag == "Coin")
        {
            MainMenu._instance.SetCoin(2);
            Coin coin = other.GetComponent<Coin>();
            coin.Cut(this.transform);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (_IsHitWall) return;
       
        _IsHitWall = true;
        if (collision.gameObject.tag == "Knife")
        {
            
            // The first contact point places the spark effect.
            ContactPoint contact = collision.contacts[0];
            _IsHitKnife = true;
            // Frees rotation and spins it 180–360 on y and z; the impulse is dir × 2, so with x =
            // 0.5 and y = -0.2 it is (10, -4, -20), always pushing along -z.
            _rigi.constraints = RigidbodyConstraints.None;
            float speed = UnityEngine.Random.Range(180f, 360f);
            Vector3 angular = new Vector3(UnityEngine.Random.Range(0f, 180f), speed, speed);
            _rigi.angularVelocity = angular;
            Vector3 dir = new Vector3(UnityEngine.Random.Range(-1, 1.1f), UnityEngine.Random.Range(-1, 1f), -1f) * 10;
            _rigi.AddForce(dir * 2, ForceMode.Impulse);

            // Without a collider it falls freely under gravity until Recycle returns it to the
            // pool 2 seconds later.
            _collider.enabled = false;
            _rigi.useGravity = true;
            if (Func.instance.Sound == 1)
            {
                _audioSource.PlayOneShot(AllAudioClip[2]);
            }
            // The pooled effect is parented under the ObjectPool and returned after its own
            // duration.
            ParticleSystem eff = _EffectHitKnife.Spawn(ObjectPool._instance.transform, contact.point);
            eff.Play();
            StartCoroutine(RecycleAfter(eff.duration, eff.gameObject));
            Recycle();
            GamePlayCTl._instance.PlaySoundChe();
            GamePlayCTl._instance.Lose();
            if (Func.instance.Vibration == 1)
            {
                Handheld.Vibrate();
            }
        }
        else if (collision.gameObject.tag == "Wall" && !_IsHitKnife)
        {
            ContactPoint contact = collision.contacts[0];
            // In bonus mode the knife does not stick; each wall hit counts a circle and moves the
            // camera to it.
            if (GamePlayCTl._instance._IsBonus)
            {
                GamePlayCTl._instance.CountCircle += 1;
                GamePlayCTl._instance.MoveCamTo(this.transform);

                // Keeps the physics step in step with the slow motion: 0.2 × 1/60 ≈ 0.0033333334.
                Time.timeScale = 0.2f;
                Time.fixedDeltaTime = 0.0033333334f;
                
                // The wall's parent is expected to carry the Circle component.
                GamePlayCTl._instance.TakeKnife(this, contact.point, collision.transform.parent.GetComponent<Circle>());
                if (!_isPlay)
                {
                    _isPlay = true;
                }
                // When the count reaches _LoopBonus, this knife goes straight back to the pool and
                // normal time (1 and 1/60), the camera and non-bonus mode are restored.
                if (GamePlayCTl._instance.CountCircle >= GamePlayCTl._instance._LoopBonus)
                {
                    GamePlayCTl._instance.CountCircle = 0;
                    this.gameObject.Recycle();
                    Time.timeScale = 1f;
                    Time.fixedDeltaTime = 0.016666668f;
                    GamePlayCTl._instance._IsBonus = false;
                    GamePlayCTl._instance.MoveCamBack();
                }
            }
            else
            {
                GamePlayCTl._instance.TakeKnife(this, contact.point, collision.transform.parent.GetComponent<Circle>());
                // Outside bonus mode the knife sticks to the circle that owns the wall.
                Stop(collision.transform.parent);
            }

            if (_Trail != null)
            {
                _Trail.gameObject.SetActive(false);
            }

        }
    }
    IEnumerator RecycleAfter(float time,GameObject gb)
    {
        yield return new WaitForSeconds(time);
        gb.Recycle();
    }
    /// <summary>
    /// Caches components on first use, then parks the knife kinematic with contacts ignored until
    /// Shot.
    /// </summary>
    public void SpawnWhenSetAngle()
    {
        if (_rigi == null)
        {
            _rigi = GetComponent<Rigidbody>();
            _collider = GetComponent<Collider>();
            _audioSource = GetComponent<AudioSource>();
            if (EffectBurn != null)
            {
                _DfScaleParticle = EffectBurn.transform.localScale;
            }
        }
        _rigi.isKinematic = true;
        _rigi.useGravity = false;
        _IsHitWall = true;
        _collider.enabled = true;
        if (_Trail != null)
        {
            _Trail.gameObject.SetActive(false);
        }
    }
    public void Shot(float Force)
    {
        _IsHitWall = false;
        _IsHitKnife = false;
        _rigi.isKinematic = false;
        // Impulse of magnitude Force straight down the world -Y axis.
        _rigi.AddForce(new Vector3(0, -1, 0) * Force, ForceMode.Impulse);
        GamePlayCTl._instance.SetHeathBar();
        if (Func.instance.Sound == 1)
        {
            _audioSource.PlayOneShot(AllAudioClip[0]);
        }

        if (_Trail != null)
        {
            _Trail.gameObject.SetActive(true);
            _Trail.Clear();
        }
        if (!GamePlayCTl._instance._IsBonus)
        {
            this.gameObject.layer = 8;
        }
        else
        {
            this.gameObject.layer = 14;
        }
    }
    /// <summary>
    /// The parameter shadows the inherited transform; this.transform is the knife. Being kinematic,
    /// it rides with the parent and gravity has no effect.
    /// </summary>
    private void Stop(Transform transform)
    {
        _rigi.isKinematic = true;
        this.transform.SetParent(transform);
        _rigi.useGravity = true;
        _IsHitWall = true;
        if (Func.instance.Sound == 1)
        {
            _audioSource.PlayOneShot(AllAudioClip[1]);
        }
        this.gameObject.layer = 8;
    }
    /// <summary>
    /// Knocks a knife loose with a random tilt of ±45 on x and z and a sideways impulse up to about
    /// 5.5 per axis, then schedules its return to the pool.
    /// </summary>
    public void Down()
    {
        if (_rigi == null)
        {
            _rigi = GetComponent<Rigidbody>();
            _collider = GetComponent<Collider>();
        }
        _rigi.isKinematic = false;
        float speed = UnityEngine.Random.Range(-45f, 45f);
        Vector3 angular = new Vector3(speed, 0, speed);
        _rigi.constraints = RigidbodyConstraints.None;
        _rigi.angularVelocity = angular;
        Vector3 dir = new Vector3(UnityEngine.Random.Range(-1, 1.1f), 0, UnityEngine.Random.Range(-1, 1.1f)) * 5;
        _rigi.AddForce(dir, ForceMode.Impulse);
        _collider.enabled = false;
        _rigi.useGravity = true;
        Recycle();
    }

    /// <summary>
    /// Lazily caches components and tweens, then re-arms the knife kinematic, pointing 180° on z
    /// with rotation frozen.
    /// </summary>
    public void ResetKnife()
    {
        if (_rigi == null)
        {
            _rigi = GetComponent<Rigidbody>();
            _collider = GetComponent<Collider>();
            _audioSource = GetComponent<AudioSource>();
            if (_Knife != null)
            {
                _tweenRotationKnife = _Knife.GetComponent<TweenRotation>();
                _tweenScaleKnife = _Knife.GetComponent<TweenScale>();
                _tweenPositionThisKnife = this.GetComponent<TweenPosition>();
                _tweenPositionKnife = _Knife.GetComponent<TweenPosition>();
            }
            if (EffectBurn != null) 
            {
                _DfScaleParticle = EffectBurn.transform.localScale;
            }
        }
        _collider.enabled = true;
        _rigi.isKinematic = true;
        this.transform.localEulerAngles = new Vector3(0, 0, 180);
        _rigi.constraints = RigidbodyConstraints.FreezeRotation;
    }
    IEnumerator _Recycle()
    {
        yield return new WaitForSeconds(2);
        this.gameObject.Recycle();
    }
    /// <summary>
    /// A coroutine cannot start on an inactive object, so an already disabled knife is left as is.
    /// </summary>
    public void Recycle()
    {
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(_Recycle());

        }
    }

    /// <summary>
    /// Restarts scale, rotation and position tweens on the inner model; only the position tween
    /// takes a custom duration.
    /// </summary>
    public void _AnimSlow(Vector3 scaleFrom, Vector3 ScaleTo, Vector3 RotaFrom, Vector3 RotaTo,Vector3 PosiFrom,Vector3 PosiTo,float PosiDuration)
    {
        _tweenScaleKnife.ResetToBeginning();
        _tweenScaleKnife.from = scaleFrom;
        _tweenScaleKnife.to = ScaleTo;
        _tweenScaleKnife.enabled = true;


        _tweenRotationKnife.ResetToBeginning();
        _tweenRotationKnife.from = RotaFrom;
        _tweenRotationKnife.to = RotaTo;
        _tweenRotationKnife.enabled = true;

        _tweenPositionKnife.ResetToBeginning();
        _tweenPositionKnife.from = PosiFrom;
        _tweenPositionKnife.to = PosiTo;
        _tweenPositionKnife.duration = PosiDuration;
        _tweenPositionKnife.enabled = true;
    }

    /// <summary>
    /// Scales only the _Knife child, leaving this object's own transform unchanged.
    /// </summary>
    public void SetScale(Vector3 scaleKnife)
    {
        _Knife.transform.localScale = scaleKnife;
    }
}
