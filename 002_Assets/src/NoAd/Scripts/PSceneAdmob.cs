/*
 * Waits 0.1 seconds after Start, then calls the completion callback, which loads the Map scene
 * whatever its error flag says.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PSceneAdmob : MonoBehaviour
{
        void
        Start()
        {
            this.StartCoroutine(this.OnNextScene());
        }

        void
        OnAdmobCompleteCB(bool error)
        {
            SceneManager.LoadScene("Map");
        }

        IEnumerator
    OnNextScene()
        {
            yield return new WaitForSeconds(0.1f);
            this.OnAdmobCompleteCB(false);
        }
    }
