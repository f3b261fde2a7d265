/*
 * Keeps one persistent instance holding the left, up and down carriage frames for one carriage id,
 * looked up by name in the shared sprite collection. The three arrays stay null until loadSprites
 * runs, and each call replaces them whole. Callers should therefore call it with the wanted
 * carriage id before reading them.
 */
using UnityEngine;

using System.IO.Compression;
using Prime31;

public class CarriageAnimationDataManager : MonoBehaviour
{
	
		CarriageAnimationData animationData;

		private static CarriageAnimationDataManager instance = null;
		public static CarriageAnimationDataManager Instance {
				get {
						// Falls back to this if the start() method hasn't been called yet
						// if instance returns null, Unity is expected to return when the OnDestroy event is called
						// https://docs.unity3d.com/ScriptReference/MonoBehaviour.OnDestroy.html
						if (instance == null) {
								GameObject go = new GameObject ();
								instance = go.AddComponent<CarriageAnimationDataManager> ();
								go.name = "singleton_carriageanimationdatamanager";
								DontDestroyOnLoad (go);
						}
						return instance;
				}
		}

		// Use this for initialization
		void Awake ()
		{
				// A second copy placed in a scene destroys its own GameObject, so the first one
				// stays the instance.
				if (instance) {
						Destroy (this.gameObject);
						return;
				}
				instance = this;
		}
		public void loadSprites (int playerEquippedItemId)
		{
				SpriteCollection spriteCollection = SpriteCollection.Instance;
				spriteLeft = new Sprite[3];
				for (int i = 0; i < spriteLeft.Length; i++) {
						// For id 2 the left frames are CAR_2_LEFT_1 to CAR_2_LEFT_3.
						spriteLeft [i] = spriteCollection.getSprite ("CAR_" + playerEquippedItemId + "_LEFT_" + (i + 1));
				}
				spriteUp = new Sprite[3];
				for (int i = 0; i < spriteUp.Length; i++) {
						spriteUp [i] = spriteCollection.getSprite ("CAR_" + playerEquippedItemId + "_UP_" + (i + 1));
				}
				spriteDown = new Sprite[3];
				for (int i = 0; i < spriteDown.Length; i++) {
						spriteDown [i] = spriteCollection.getSprite ("CAR_" + playerEquippedItemId + "_DOWN_" + (i + 1));
				}
		}

		public Sprite[] spriteLeft { get; private set; }

		public Sprite[] spriteUp { get; private set; }

		public Sprite[] spriteDown { get; private set; }
}
