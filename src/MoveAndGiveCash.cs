using System.Collections;
using UnityEngine;

/// <summary>
/// A coin picked up on the board: it flies to the money counter and credits the store. This is
/// the only place where coins collected in play reach SnakeStore.
/// </summary>
public class MoveAndGiveCash : MonoBehaviour
{
    private int _cash;
    private bool _pending;

    /// <summary>
    /// After delay seconds flies to target in duration seconds, then gives the store cash coins
    /// once and destroys this object.
    /// </summary>
    public void VuelaFelizHijoMio(Vector3 target, float delay, float duration, int cash)
    {
        if (_pending)
        {
            return;
        }

        _cash = cash;
        _pending = true;
        StartCoroutine(FlyCoroutine(target, delay, duration));
    }

    private IEnumerator FlyCoroutine(Vector3 target, float delay, float duration)
    {
        // Scaled time: the coin belongs to the board and waits out a pause with it.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        Vector3 startPosition = transform.position;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            float percent = Interpolate.EaseInSine(0f, 1f, elapsed, duration);
            transform.position = Vector3.Lerp(startPosition, target, percent);
            yield return null;
            elapsed += Time.deltaTime;
        }

        transform.position = target;
        GiveCash();
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // A coin removed before it arrives (a new game clearing the board, a scene change) still
        // pays what the player was shown.
        GiveCash();
    }

    private void GiveCash()
    {
        if (_pending && SnakeStore.instance != null)
        {
            _pending = false;
            SnakeStore.instance.GiveCash(_cash);
        }
    }
}
