/*
 * On Awake, destroys its GameObject unless deleteIfPlatformIs lacks Android and
 * deleteIfPlatformIsNot is set to Android; every other setting, None included, removes it.
 */
using UnityEngine;


using System.Collections.Generic;



public class DeleteInPlatform : MonoBehaviour

{

    [SerializeField] private List<Platform> deleteIfPlatformIs;

    [SerializeField] private Platform deleteIfPlatformIsNot;



    private void Awake ()

    {

        if (deleteIfPlatformIs.Contains(Platform.Android) || !deleteIfPlatformIsNot.Equals(Platform.Android) || deleteIfPlatformIsNot.Equals(Platform.None))

        {

            Destroy(gameObject);

        }

    }

}
