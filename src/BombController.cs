/*
 * Runs a placed bomb's fuse. Each enable resets the timer, shows or hides ground markers by a
 * downward raycast, and starts coroutines that speed up the animator as the fuse runs out and, for
 * space bombs, light four timer planes and then blink them. Update advances elapsedTime in scaled
 * time, UpdateBomb reads it each frame and sets exploded once it reaches explosionTime, and
 * LateUpdate fades the markers in from it. A static game-state event pauses the fuse sound on
 * pause and resumes it once time scale is nonzero again; Awake subscribes and OnDestroy
 * unsubscribes.
 */
using System;
using System.Collections;
using UnityEngine;

public class BombController : MonoBehaviour
{
    public int x;

    public int y;

    /// <summary>
    /// Seconds since the last enable, counted in Update with scaled time, so the fuse stops while
    /// time scale is 0.
    /// </summary>
    private float elapsedTime;

    public float explosionTime;

    public bool exploded;

    private Animator animator;

    [SerializeField]
    private Transform[] spriteTransforms;

    private SpriteRenderer[] spriteRenderers;

    public bool space;

    private AudioSource audioSource;

    private void Awake()
    {
        this.animator = base.GetComponentInChildren<Animator>();
        this.audioSource = base.GetComponent<AudioSource>();
        if (this.audioSource != null && PrefsManager.instance.GetSound())
        {
            this.audioSource.Play();
        }
        GameStateManager.GameStateChanged += OnGameStateChanged;
    }

    private void OnDestroy()
    {
        GameStateManager.GameStateChanged -= OnGameStateChanged;
    }

    /// <summary>
    /// Defers the callback until time scale leaves 0, checking once per frame, so the sound resumes
    /// only when play actually resumes and not as soon as the state changes.
    /// </summary>
    private IEnumerator WaitForTimeScale(Action callback)
    {
        while (Time.timeScale == 0f)
        {
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
    }

    private void OnGameStateChanged(GameState prevState, GameState newState, Action callback = null)
    {
        if (newState == GameState.Paused)
        {
            if (audioSource != null)
            {
                audioSource.Pause();
            }
        }
        else if (newState == GameState.InGame && audioSource != null)
        {
            StartCoroutine(WaitForTimeScale(delegate
            {
                audioSource.UnPause();
            }));
        }
    }

    private void OnEnable()
    {
        this.exploded = false;
        // Rebuilt on every enable so it matches spriteTransforms; LateUpdate fades every entry,
        // including markers that the raycast hid.
        this.spriteRenderers = new SpriteRenderer[this.spriteTransforms.Length];
        int markerIndex = 0;

        {
            RaycastHit raycastHit;
            foreach (Transform transform in this.spriteTransforms)
            {
                SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
                // The ray starts 5 units above the marker and reaches 6, so the marker stays
                // visible only if a collider in mask 256 lies within 1 unit below it.
                transform.gameObject.SetActive(Physics.Raycast(transform.position + Vector3.up * 5f, Vector3.down, out raycastHit, 6f, 256));
                this.spriteRenderers[markerIndex++] = spriteRenderer;
            }
        }

        this.animator.enabled = true;
        // Slow pulse until the last two seconds of the fuse; UpdateBomb raises it.
        this.animator.speed = 0.5f;
        this.elapsedTime = 0f;
        base.StartCoroutine(this.UpdateBomb());
        if (this.space)
        {
            base.StartCoroutine(this.UpdateSpaceBomb());
        }
    }

    private void OnDisable()
    {
        // Also stops a pending WaitForTimeScale, so a bomb disabled during a pause does not
        // unpause its sound later.
        base.StopAllCoroutines();
        this.animator.enabled = false;
    }

    private IEnumerator UpdateSpaceBomb()
    {
        GameObject[] timerPlanes = new GameObject[4];
        // Searches inactive children too, since the timer planes start hidden; each of timer1 to
        // timer4 must exist, because SetActive is called on all four slots below.
        foreach (Transform transform in base.GetComponentsInChildren<Transform>(true))
        {
            if (transform.name.Equals("timer1"))
            {
                timerPlanes[0] = transform.gameObject;
            }
            else if (transform.name.Equals("timer2"))
            {
                timerPlanes[1] = transform.gameObject;
            }
            else if (transform.name.Equals("timer3"))
            {
                timerPlanes[2] = transform.gameObject;
            }
            else if (transform.name.Equals("timer4"))
            {
                timerPlanes[3] = transform.gameObject;
            }
        }
        yield return new WaitForSeconds(1f);
        timerPlanes[0].SetActive(true);
        yield return new WaitForSeconds(1f);
        timerPlanes[1].SetActive(true);
        yield return new WaitForSeconds(1f);
        timerPlanes[2].SetActive(true);
        yield return new WaitForSeconds(1f);
        timerPlanes[3].SetActive(true);
        // Once all four are lit they blink together every 0.1 s until the bomb explodes or is
        // disabled; the first toggle hides them.
        bool toggle = false;
        while (!this.exploded && base.isActiveAndEnabled)
        {
            yield return new WaitForSeconds(0.1f);
            timerPlanes[0].SetActive(toggle);
            timerPlanes[1].SetActive(toggle);
            timerPlanes[2].SetActive(toggle);
            timerPlanes[3].SetActive(toggle);
            toggle = !toggle;
        }
    }

    private IEnumerator UpdateBomb()
    {
        // Skips the enable frame before the first check.
        yield return null;
        while (!this.exploded && base.isActiveAndEnabled)
        {
            yield return null;
            // Animator speed steps with remaining time: explosionTime 3 and elapsed 1.5 leave 1.5
            // s, giving speed 1.5, and under 1 s gives 2.5. Setting exploded ends this loop and
            // the space-bomb blinking.
            if (this.elapsedTime >= this.explosionTime)
            {
                this.exploded = true;
            }
            else if (this.explosionTime - this.elapsedTime < 2f)
            {
                if (this.explosionTime - this.elapsedTime < 1f)
                {
                    if (this.animator.speed != 2.5f)
                    {
                        this.animator.speed = 2.5f;
                    }
                }
                else if (this.animator.speed != 1.5f)
                {
                    this.animator.speed = 1.5f;
                }
            }
        }
    }

    private void Update()
    {
        this.elapsedTime += Time.deltaTime;
    }

    private void LateUpdate()
    {
        Color color;
        // Mathf.Lerp clamps its factor, so alpha stays at 1 for the second half of the fuse.
        foreach (SpriteRenderer spriteRenderer in this.spriteRenderers)
        {
            color = spriteRenderer.color;
            // The alpha reaches 1 halfway through the fuse; e.g. with explosionTime 4 and 1 s
            // elapsed it is 0.5.
            color.a = Mathf.Lerp(0f, 1f, this.elapsedTime / this.explosionTime * 2f);
            spriteRenderer.color = color;
        }
    }
}
