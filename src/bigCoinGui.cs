/*
 * Registers this GUI icon in the manager's bigCoins slot 0, 1 or 2 on Start, chosen by bigPiece.
 * enableCoin swaps in imageOn and starts the Animator, and rotationCoin plays the rotation state.
 */
using UnityEngine;
using UnityEngine.UI;

public class bigCoinGui : MonoBehaviour {
	public Manager.bigCoinSelect bigPiece;  

	public Sprite imageOn;

	void Start () {
		switch (bigPiece){
        case Manager.bigCoinSelect.bigCoin1:
                Manager.MasterGame.bigCoins[0] = this;
            break;
        case Manager.bigCoinSelect.bigCoin2:
            Manager.MasterGame.bigCoins[1] = this;
            break;
        case Manager.bigCoinSelect.bigCoin3:
            Manager.MasterGame.bigCoins[2] = this;
            break;
		}
	}

	public void enableCoin () {
		Image img = GetComponent <Image>();
		img.sprite = imageOn;
		GetComponent <Animator>().enabled = true;
	}

	public void rotationCoin (){
		GetComponent<Animator>().Play("RotationBigCoin");
	}
}
