/*
 * After one frame, hooks the player's extra-data loader onto the cross-promotion load event, then
 * waits 1.5 seconds and loads the scene at build index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Percent.Constants;

public class Go : MonoBehaviour {

	void Start ()
    {
        StartCoroutine(GoGameScene());
	}

    IEnumerator GoGameScene()
    {
        // Yielding one frame lets the Start methods in this scene run before both singletons are
        // read.
        yield return null;
        Percent.CrossPromotion.instance.onLoadData += PlayerInfo.Instance.LoadExtraData;
        // 1.5초 뒤에 로드
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene(1);
    }
}
