using UnityEngine;
using UnityEngine.UI;

public class WorldLevelListElement : MonoBehaviour
{
	public Image BC1;
	public Image BC2;
	public Image BC3;
	public Text levelNbTxt;
	public int worldNb;
	public int levelNb;
	private LevelSaveData levSave;
	private Level lev;

	/// <summary>
	/// Save key is "world-level", e.g. world 2 level 5 gives "2-5". With no save, the element's
	/// images and text are left as they were and it opens no level.
	/// </summary>
	public void UpdateLevel(int w, int l){
		worldNb = w;
		levelNb = l;
		levSave = GameData.instance.LoadLevel(GameData.instance.gameSave, w+"-"+l);
		if(levSave != null){
			BC1.enabled = levSave.bigPiece1;
			BC2.enabled = levSave.bigPiece2;
			BC3.enabled = levSave.bigPiece3;
			levelNbTxt.text = levSave.levelName;
			lev = GameData.instance.GetLevelByName(w+"-"+l);
		}else{
			lev = null;
		}

	}

	public void LoadLevel(){
		if(lev != null){
			WorldMapUI.Instance.ShowLevelUI(levSave, lev);
			Debug.Log("level ok");
		}else{
			Debug.Log("Level null!");
		}
		// The list closes whether or not the level was found.
		GetComponentInParent<WorldLevelList>().gameObject.SetActive(false);
	}
}
