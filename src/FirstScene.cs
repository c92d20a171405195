/*
 * Splash scene: shows a start label once both the ad library and the store exist, and loads scene
 * index 1 in the background, holding activation for two seconds.
 */
using UnityEngine;
using System.Collections;
using BxLib.BxAds;

public class FirstScene : MonoBehaviour 
{
    [SerializeField] private TextMesh startText;

    void Start ()
    {
        StartCoroutine( UpdateText() );
        StartCoroutine( LoadSceneCoroutine() );
    }

    IEnumerator UpdateText ()
    {
        while ( BxAds.GetInstance() == null )
        {
            yield return null;
        }
        while ( SnakeStore.instance == null )
        {
            yield return null;
        }

        if ( !SnakeStore.instance.isRemoveAdsPurchased )
        {
            string labelText = BxAds.GetInstance().GetLanguageValue("lblGameStart");
            // A "-" or empty value from the language table counts as missing, so the fallback text
            // is shown instead.
            if ( !labelText.Equals("-") && !labelText.Equals(string.Empty) )
            {
                startText.text = labelText;
            }
            else
            {
                startText.text = "The game starts after the ad";
            }
        }
        else
        {
            // With ad removal purchased, the label is left empty.
            startText.text = string.Empty;
        }
    }

    IEnumerator LoadSceneCoroutine ()
    {
        AsyncOperation loadOp = Application.LoadLevelAsync( 1 );
        loadOp.allowSceneActivation = false;

        yield return new WaitForSeconds( 2f );

        loadOp.allowSceneActivation = true;
        while ( !loadOp.isDone )
        {
            yield return null;
        }
    }
}
