/*
 * Fills the GUI camera's view with starNumber stars, one per equal-width column. Each star is
 * nudged right by up to half a column and placed at a noise-driven height, flipped below center
 * half the time. It also gets a noise-driven scale and a random fade length and starting point in
 * its PingPongAlpha cycle.
 */
using UnityEngine;

public class StarController : MonoBehaviour 
{
    [SerializeField] private int starNumber = 6;
    [SerializeField] private GameObject _starPrefab;
    [SerializeField] private float minScale;
    [SerializeField] private float maxScale;

    private float _rand;
    private float _curr;
	// Use this for initialization
	void Start () 
	{
        Vector2 viewport = new Vector2(
            GUIManager.instance.guiCamera.orthographicSize * GUIManager.instance.guiCamera.aspect,
            GUIManager.instance.guiCamera.orthographicSize
            );

        _rand = 13160.4f;
        _curr = Random.Range( 0f, 65535f);

        // For example, with a half width of 5 and 6 stars, each column is about 1.67 wide and the
        // first starts at x = -5.
        float xStep = viewport.x * 2f / starNumber;

		for(int i = 0; i < starNumber; i++)
		{
			//Define star
			GameObject star = Instantiate(_starPrefab);
			star.layer = gameObject.layer;
			star.transform.parent = transform;
			star.transform.rotation = Quaternion.identity;

			//Calculate position
			Vector3 pos = new Vector3();
            pos.x = -viewport.x + xStep * i + xStep * 0.5f * Random.value;
            pos.y = Mathf.PerlinNoise(_rand, i * _rand + _curr) * viewport.y;
            if ( Random.value > 0.5f )
            {
                pos.y *= -1;
            }
            pos.z = 0;

			star.transform.localPosition = pos;
			
			//Calculate scale
            float randomScale = Mathf.Lerp( minScale, maxScale, Mathf.PerlinNoise ( _rand, ( _curr += Random.value ) * i  ) );
			Vector3 starScale = new Vector3(1f, 1f, 1f) * randomScale;
			// randomScale is applied twice, so the final scale is its square; 0.5 gives 0.25.
			star.transform.localScale = starScale * randomScale;

            PingPongAlpha pingPong = star.GetComponent<PingPongAlpha>();
            pingPong.fadeTime = Random.Range( 1.5f, 4f );
            pingPong.elapsed = Random.Range(0f, 2f);

		}
	}

    void Update () 
    {
    }
}
