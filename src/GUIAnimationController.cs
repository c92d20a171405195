/*
 * Abstract base for GUI animators: holds a read-only animation state that starts at Initializing
 * and requires fade-in and fade-out coroutines that take a duration and an optional completion
 * callback.
 */
using System;

using System.Collections;

using UnityEngine;



public abstract class GUIAnimationController : MonoBehaviour

{

    protected GUIAnimationState _currentState = GUIAnimationState.Initializing;

    public GUIAnimationState animationState { get { return _currentState; } }



    public abstract IEnumerator FadeOutCoroutine(float time, Action callback = null);

    public abstract IEnumerator FadeInCoroutine(float time, Action callback = null);

}
