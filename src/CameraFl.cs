/*
 * Moves the camera in two ways. While _Target is set, Update eases the camera each frame toward a
 * point 12.5 units above the target's x/y at a fixed z of -21.07. Set and SetPosiTween restart the
 * position and rotation tweens on the same object, which Start caches, so they must not run before
 * Start.
 */
using UnityEngine;

public class CameraFl : MonoBehaviour
{
    TweenPosition tweenPosition;
    TweenRotation tweenRotation;
    public Transform _Target;
    /// <summary>
    /// SmoothDamp carries the current speed here between frames, and _time is its smoothing time in
    /// seconds.
    /// </summary>
    [SerializeField] private Vector3 _Velocity;
    Vector3 _newPosi;
    [SerializeField]private float _time=1f;
    // Start is called before the first frame update
    void Start()
    {
        tweenPosition = GetComponent<TweenPosition>();
        tweenRotation = GetComponent<TweenRotation>();
        
    }

    // Update is called once per frame
    void Update()
    {
        if(_Target!=null)
        {
            _newPosi=Vector3.SmoothDamp(transform.position, new Vector3(_Target.position.x, _Target.position.y+12.5f, -21.07f),ref _Velocity,_time);
            transform.position=_newPosi;
        }
    }
    public void Set(Vector3 Posifrom,Vector3 Posito,Vector3 RoatFrom,Vector3 RoatTo,float duration)
    {
        tweenPosition.ResetToBeginning();
        tweenPosition.from=Posifrom;
        tweenPosition.to=Posito;
        tweenPosition.enabled=true;

        tweenRotation.ResetToBeginning();
        tweenRotation.from=RoatFrom;
        tweenRotation.to=RoatTo;
        tweenRotation.enabled=true;
        // Both tweens share one duration, assigned after they are enabled.
        tweenRotation.duration=tweenPosition.duration=duration;
    }
    public void SetPosiTween(Vector3 Posifrom,Vector3 Posito)
    {
        tweenPosition.ResetToBeginning();
        tweenPosition.from=Posifrom;
        tweenPosition.to=Posito;
        // Changes only the endpoints, so the position tween keeps whatever duration Set last gave
        // it.
        tweenPosition.PlayForward();
    }
}
