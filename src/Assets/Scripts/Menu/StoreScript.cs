/*
 * Drives the store. It shows one view at a time and loads the chosen stadium, ball or outfit
 * texture, indexed by Setting, onto the menu scene's renderers.
 */
using UnityEngine;

public class StoreScript : MonoBehaviour {

	public GameObject[] views;
	public Renderer stadiumRenderer, ballRenderer, playerRenderer;
	public StoreViews currentView;

	public void Reset () {
		ChangeView(StoreViews.Store);
	}

	public void ChangeView ( StoreViews view ) {
		currentView = view;
		// Only the view at the enum's ordinal stays active, so views must be in StoreViews order.
		for (int i = 0; i < views.Length; i++) views[i].SetActive(i == (int)view);
	}

	public void GotoBack () {
		ChangeView(StoreViews.Store);
	}

	public void ChangeStadium ( bool current ) {
		// Resources.Load with an unknown path gives null, which leaves the material without a
		// texture.
		stadiumRenderer.material.mainTexture = Resources.Load(Setting.storeStadium[Setting.currentStadium].texture) as Texture;
	}

	public void ChangeBall ( bool current ) {
		ballRenderer.material.mainTexture = Resources.Load(Setting.storeBall[Setting.currentBall].texture) as Texture;
	}

	public void ChangeSkin ( bool current ) {
		// Player materials by index: 0 crampon, 1 shorts, 2 jersey, 3 skin.
		playerRenderer.materials[3].mainTexture = Resources.Load(Setting.storeSkin[Setting.currentSkin].texture) as Texture;
	}

	public void ChangeJersey ( bool current ) {
		playerRenderer.materials[1].mainTexture = Resources.Load("Texture/jerseys/short_" + Setting.currentJersey) as Texture;
		playerRenderer.materials[2].mainTexture = Resources.Load(Setting.storeJersey[Setting.currentJersey].texture) as Texture;
	}

	public void ChangeCrampon ( bool current ) {
		playerRenderer.materials[0].mainTexture = Resources.Load(Setting.storeCrampon[Setting.currentCrampon].texture) as Texture;
	}
}
