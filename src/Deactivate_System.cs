using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Deactivate_System : MonoBehaviour
{
    [SerializeField] private float _time;
    [SerializeField] private float _remainingTime;
    [SerializeField] private bool _destroyObject;
    [SerializeField] private UnityEvent _event;

    public float RemainingTime => _remainingTime;

    protected virtual void OnEnable()
    {
        _remainingTime = _time;
        StartCoroutine(Deactivate());
    }

    /// <summary>
    /// Waits 1 s per tick, or 0.1 s once under 1 s remains, subtracting the time waited each tick:
    /// 3.5 ends after 3.5 s.
    /// </summary>
    private IEnumerator Deactivate()
    {
        while (_remainingTime > 0)
        {
            float waitTime = _remainingTime < 1 && _remainingTime >= 0 ? 0.1f : 1f;
            float waitStart = Time.time;
            yield return new WaitForSeconds(waitTime);
            _remainingTime -= Time.time - waitStart;
        }

        _event.Invoke();

        // Read before deactivation so the destroy choice follows the flag as it was then.
        bool destroyFlag = _destroyObject;
        gameObject.SetActive(false);

        if (destroyFlag)
            Destroy(gameObject);
    }
}
