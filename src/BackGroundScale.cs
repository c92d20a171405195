/*
 * Sizes a background sprite to the camera once, in Start, from the camera's visible world area
 * (height 2 × orthographicSize, width that times aspect). ScaleAndCrop and ScaleToFit set one
 * uniform scale: the first fills the view and lets one side overflow, the second keeps the whole
 * sprite inside it. StretchToFill scales x and y separately. It can also reserve extra height for
 * an ad banner, moving the sprite up by half of that extra height.
 */
using UnityEngine;




public class BackGroundScale : MonoBehaviour

{

    [SerializeField] private ScaleMode scaleMode;

    /// <summary>
    /// Start falls back to the GUI manager's camera when this is left unassigned. The new modifier
    /// hides the inherited Component.camera member.
    /// </summary>
    [SerializeField] private new Camera camera;

    [SerializeField] private SpriteRenderer spriteRenderer;

    [SerializeField] private bool bannerOffset;



    private void Start()

    {

        if (camera == null) camera = GUIManager.instance.guiCamera;

        // Ratio of the sprite as currently rendered in world units, so any scale already on the
        // object is included in both the ratio and the later divisions.
        float backgroundSpriteRate = spriteRenderer.bounds.size.x / spriteRenderer.bounds.size.y;

        float cameraRate = camera.aspect;

        switch (scaleMode)

        {

            case ScaleMode.ScaleAndCrop:

                // Example: orthographicSize 5 and aspect 1.78 give a 17.8 × 10 view. A 4 × 2
                // sprite (ratio 2) is wider, so height is matched: scale 10 / 2 = 5, giving 20 ×
                // 10, with 2.2 units of width cropped.
                if (backgroundSpriteRate > cameraRate)

                {

                    float scale = (camera.orthographicSize * 2) / spriteRenderer.bounds.size.y;

                    transform.localScale = Vector3.one * scale;

                }

                else

                {

                    float scale = (camera.orthographicSize * camera.aspect * 2) / spriteRenderer.bounds.size.x;

                    transform.localScale = Vector3.one * scale;

                }

                break;

            // Uses the opposite comparison, so the other side is matched. With the same numbers
            // the width is matched: scale 17.8 / 4 ≈ 4.45, giving 17.8 × 8.9 with the whole sprite
            // visible.
            case ScaleMode.ScaleToFit:

                //CENTER

                if (backgroundSpriteRate <= cameraRate)

                {

                    float scale = (camera.orthographicSize * 2) / spriteRenderer.bounds.size.y;

                    transform.localScale = Vector3.one * scale;

                }

                else

                {

                    float scale = (camera.orthographicSize * camera.aspect * 2) / spriteRenderer.bounds.size.x;

                    transform.localScale = Vector3.one * scale;

                }

                break;

            case ScaleMode.StretchToFill:



                //GET SPRITE SIZE IN PIXELS

                Vector3 spriteDimensionsInPixels = camera.WorldToScreenPoint(spriteRenderer.bounds.size);

                // The bounds size was just passed through WorldToScreenPoint as if it were a
                // point, so pixel amounts can be added to y. The amount depends on Screen.height,
                // in three bands: below 400, 400 to 720, and above 720.
                if (bannerOffset && BxLib.BxAds.BxAds.GetInstance().IsBannerShowing())

                {

                    if (Screen.height < 400)

                    {

                        spriteDimensionsInPixels.y += 32;

                    }

                    else if (Screen.height >= 400 && Screen.height <= 720)

                    {

                        spriteDimensionsInPixels.y += 50;

                    }

                    else

                    {

                        spriteDimensionsInPixels.y += 90;

                    }

                }

                // Back to world units, with the added height included. The next step raises the
                // sprite by half the difference between this height and the sprite's own height,
                // so the extra room ends up below it.
                spriteDimensionsInPixels = camera.ScreenToWorldPoint(spriteDimensionsInPixels);



                //Offset by half sprite

                transform.localPosition = Vector3.up * (spriteDimensionsInPixels.y - spriteRenderer.bounds.size.y) / 2;



                //Actual camera aspectRatio

                float cameraRatio = camera.aspect;



                //Intented camera

                float backgroundDimensionsRatio = spriteDimensionsInPixels.x / spriteDimensionsInPixels.y;

                // Ratio of the camera aspect to the target ratio; the axis not matched to the
                // camera is multiplied or divided by it, which is what stretches the sprite.
                // Example: aspect 1.78 and target ratio 2 give rateRatio 0.89, so x becomes 0.89
                // of y.
                float rateRatio = cameraRatio / backgroundDimensionsRatio;



                if (backgroundDimensionsRatio > cameraRatio)

                {

                    float scale = (camera.orthographicSize * 2) / spriteDimensionsInPixels.y;

                    // Height is matched to the target height, and the z scale is kept at 1 in both
                    // branches.
                    transform.localScale = (Vector3.up * scale) + (Vector3.right * scale * rateRatio) + Vector3.forward;

                }

                else

                {

                    // This branch takes the width from the sprite bounds directly, not from the
                    // converted dimensions.
                    float scale = (camera.orthographicSize * camera.aspect * 2) / spriteRenderer.bounds.size.x;

                    transform.localScale = (Vector3.up * (scale / rateRatio)) + (Vector3.right * scale) + Vector3.forward;

                }



                break;

        }

    }

}
