/*
 * When a falling_object collides with the basket, the number in its Text child's TextMesh is
 * parsed and handed to the GMMainGame found in Start. A coroutine then shrinks the object into the
 * basket.
 */
using UnityEngine;
using System.Collections;

public class BasketScript : MonoBehaviour {

    GMMainGame gameManager;
	// Use this for initialization
	void Awake () {
	
	}
	
	void Start () {
	    gameManager = GameObject.Find("GameManager").GetComponent<GMMainGame>();
	}
	void Update () {
	}
    void OnCollisionEnter2D(Collision2D objHit)
    {
        if(objHit.gameObject.tag == "falling_object")
        {
            GameObject obj = objHit.gameObject;
            string ObjValue = obj.transform.FindChild("Text").GetComponent<TextMesh>().text;
            gameManager.checkAnswer(int.Parse(ObjValue));
          
            StartCoroutine(PutToBasket(obj.transform)); 

        }
    }

    IEnumerator PutToBasket(Transform fallingTran)
    {
        // Scale drops by 0.08 each frame from the starting x scale, so a scale of 1 takes 13
        // frames to pass zero. The object is then hidden and its original scale restored, ready
        // for reuse when it is enabled again.
        float rate = fallingTran.localScale.x;
        float startScale = rate;
        while (rate > 0)
        {
            rate -= 0.08f;
            fallingTran.localScale = new Vector3(rate, rate, rate);
            fallingTran.position = Vector2.Lerp(fallingTran.position, gameObject.transform.position, rate);

            yield return null;
        }
        fallingTran.gameObject.SetActive(false);
        fallingTran.localScale = new Vector3(startScale, startScale, startScale);
    }
}
