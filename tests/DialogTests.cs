/*
 * Exercises DialogManager and SystemModalManager against a scene built by hand. BuildScene creates
 * the tagged objects the dialog code finds: the Dialog Root with a CanvasGroup, the UI Root, and
 * an Animator tagged DialogDimmer whose triggers show FadeIn and FadeOut. Dialogs are read from
 * DialogManager's dialogStack, newest last. Buttons are pressed by invoking the onClick of the
 * DialogButton with the wanted buttonIndex. The timed test reads the scene at 1.05, 2.9 and 3.05
 * seconds through RunUntil.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Dialogs and the system modal through their prefab views.
public class DialogTests : GameTest {
	Animator dimmer;
	GameObject root;

	// The objects the dialog code finds by tag, as the scene would hold them.
	void BuildScene() {
		root = new GameObject("DialogRoot") { tag = "Dialog Root" };
		root.AddComponent<CanvasGroup>();
		new GameObject("UIRoot") { tag = "UI Root" }.AddComponent<CanvasGroup>();
		dimmer = new GameObject("Dimmer") { tag = "DialogDimmer" }.AddComponent<Animator>();
	}

	static GameObject Top() {
		// The newest dialog is the last entry. With no dialogs the index is -1 and the lookup
		// throws, so callers use it only after a dialog is shown.
		return DialogManager.Instance.dialogStack[DialogManager.Instance.getDialogCount() - 1];
	}

	static string Title(GameObject dialog) { return dialog.GetComponent<DialogBox>().titleLabel.text; }

	// Presses the dialog's button with that index, as the UI would.
	static void Click(GameObject dialog, int index) {
		// Buttons are matched on buttonIndex rather than child order; if no button has the index,
		// nothing is clicked.
		foreach (DialogButton b in dialog.GetComponentsInChildren<DialogButton>())
			if (b.buttonIndex == index) { b.GetComponent<Button>().onClick.Invoke(); return; }
	}

	[Fact]
	public void TestSceneShowsDualDialogThenTipThenWaitModal() {
		BuildScene();
		// The Test component shows the dialogs itself once a frame runs.
		new GameObject("Test").AddComponent<Test>();
		Engine.RunFrame();
		GameObject dual = Top();
		// The dialog is parented under the object tagged Dialog Root.
		Assert.Same(root.transform, dual.transform.parent);
		Assert.Equal("Did You Know?", Title(dual));
		DialogButton[] buttons = dual.GetComponentsInChildren<DialogButton>();
		Assert.Equal(new[] { "Yes", "No" }, new[] { buttons[0].buttonLabel.text, buttons[1].buttonLabel.text });
		Assert.Contains("FadeIn", dimmer.triggers);

		// Answering No closes the dual dialog, and a frame later the tip follows.
		Click(dual, 1);
		Engine.RunFrame();
		Assert.True(dual == null);
		GameObject tip = Top();
		Assert.Equal("Tip of the Day", Title(tip));
		Assert.Equal("OK", tip.GetComponentInChildren<DialogButton>().buttonLabel.text);

		// By 1.05 s the system modal is up and the tip is hidden under it. The modal is gone
		// between 2.9 and 3.05 s, and the tip shows again.
		RunUntil(1.05f);
		SystemModal modal = root.GetComponentInChildren<SystemModal>();
		Assert.Equal("Maximizing cuddly margins...\n\nPlease Wait...", modal.bodyLabel.text);
		Assert.False(tip.activeSelf);
		RunUntil(2.9f);
		Assert.True(modal != null);
		RunUntil(3.05f);
		Assert.True(modal == null);
		Assert.True(tip.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ButtonsReportIndexAndLabelAndDialogsStackWithTheDimmer() {
		BuildScene();
		(int, string) got = (-1, null);
		bool singleClosed = false;
		DialogManager.Instance.showMessageDualButtons("Q", "body", "Yes", "No", (i, t) => got = (i, t));
		GameObject dual = Top();
		DialogManager.Instance.showMessage("Tip", "tip body", () => singleClosed = true);
		GameObject single = Top();
		Engine.RunFrame();
		Assert.Equal(2, DialogManager.Instance.getDialogCount());
		// Only the top dialog is active; the one below stays hidden until the top one closes.
		Assert.False(dual.activeSelf);
		Assert.True(single.activeSelf);
		Assert.Equal("tip body", single.GetComponent<DialogBox>().bodyLabel.text);
		Assert.Contains("FadeIn", dimmer.triggers);

		// Closing the newest shows the one below it, the dimmer stays in.
		Assert.True(DialogManager.Instance.closeTopMostDialog());
		// closeTopMostDialog runs the closed callback, destroys the dialog and returns true.
		Assert.True(singleClosed);
		Assert.True(single == null);
		Assert.True(dual.activeSelf);
		Assert.Contains("FadeIn", dimmer.triggers);
		// The Dialog Root still blocks raycasts while any dialog remains.
		Assert.True(root.GetComponent<CanvasGroup>().blocksRaycasts);

		// The last one closing fades the dimmer out.
		Click(dual, 1);
		Assert.Equal((1, "No"), got);
		Assert.True(dual == null);
		Assert.Equal(0, DialogManager.Instance.getDialogCount());
		Assert.Contains("FadeOut", dimmer.triggers);
		// FadeIn is no longer pending once the last dialog has closed.
		Assert.DoesNotContain("FadeIn", dimmer.triggers);
		Assert.False(root.GetComponent<CanvasGroup>().blocksRaycasts);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void UnlockDialogsShowTheirCharacterOrItem() {
		BuildScene();
		// A character-unlocked dialog and an item-unlocked dialog are shown together; after 1 s
		// each has set its sprite, and the item dialog its particle state and scale.
		DialogManager.Instance.showMessageDualButtonsCharacterUnlocked("New Discovery!", "Meet 4", 4, "Close", "View", (i, t) => { });
		DialogBoxNewCharacterUnlocked ch = Top().GetComponent<DialogBoxNewCharacterUnlocked>();
		DialogManager.Instance.showMessageItemUnlocked("New Item!", "A skin", ChestUnlockable.ItemType.CARRIAGE_SKIN, 2, "Close", "Equip", (i, t) => { });
		DialogBoxNewItemUnlocked item = Top().GetComponent<DialogBoxNewItemUnlocked>();
		RunUntil(1f);
		Assert.Equal("New Discovery!", ch.titleLabel.text);
		Assert.Equal("4_LEFT_WALK_1", ch.charImage.sprite.name);
		Assert.Equal("CAR_2_LEFT_1", item.itemImage.sprite.name);
		Assert.Equal("ParticlePlay", item.particleAnimator[0].currentState);
		Assert.Equal(Vector3.one, item.transform.localScale);
		Assert.Equal(new[] { "Close", "Equip" }, System.Array.ConvertAll(item.GetComponentsInChildren<DialogButton>(), b => b.buttonLabel.text));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SystemModalStaysUntilDeletedAndReplacesAnEarlierOne() {
		BuildScene();
		// A second message, shown without deleting the first, leaves a single modal showing the
		// second text.
		SystemModalManager.Instance.showMessage("first");
		SystemModalManager.Instance.showMessage("second");
		Engine.RunFrames(3);
		SystemModal[] shown = root.GetComponentsInChildren<SystemModal>();
		Assert.Single(shown);
		Assert.Equal("second", shown[0].bodyLabel.text);
		Assert.Contains("FadeIn", dimmer.triggers);
		// deleteMessage removes the modal, and the dimmer fades out.
		SystemModalManager.Instance.deleteMessage();
		Engine.RunFrame();
		Assert.Empty(root.GetComponentsInChildren<SystemModal>());
		Assert.Contains("FadeOut", dimmer.triggers);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASecondManagerLeavesTheFirstWithItsDialogs() {
		BuildScene();
		DialogManager.Instance.showMessage("Kept", "body");
		DialogManager first = DialogManager.Instance;
		// A second DialogManager component does not take over Instance, and the first one keeps
		// its dialog.
		new GameObject("DialogManager2").AddComponent<DialogManager>();
		Engine.RunFrame();
		Assert.Same(first, DialogManager.Instance);
		Assert.Equal("Kept", Title(Top()));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DialogsUnderAnotherAnchorWithoutADialogRootShowAndClose() {
		// Only the Popup Root anchor and the dimmer exist, with no Dialog Root or UI Root, yet the
		// named anchor still parents the dialog.
		GameObject anchor = new GameObject("PopupRoot") { tag = "Popup Root" };
		dimmer = new GameObject("Dimmer") { tag = "DialogDimmer" }.AddComponent<Animator>();
		bool closed = false;
		DialogManager.Instance.showMessage("Popup", "body", "Popup Root", () => closed = true);
		GameObject single = Top();
		Assert.Same(anchor.transform, single.transform.parent);
		Assert.Contains("FadeIn", dimmer.triggers);
		Click(single, 0);
		Assert.True(closed);
		Assert.Equal(0, DialogManager.Instance.getDialogCount());
		Assert.Contains("FadeOut", dimmer.triggers);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HarmlessMistakesDoNothing() {
		BuildScene();
		// With no dialogs open, closeTopMostDialog returns false.
		Assert.False(DialogManager.Instance.closeTopMostDialog());
		// An anchor tag with no matching object shows nothing and leaves the dimmer untouched; the
		// dual version also accepts a null callback.
		DialogManager.Instance.showMessage("Lost", "no anchor", "NoSuchAnchor");
		DialogManager.Instance.showMessageDualButtons("Lost", "no anchor", "A", "B", "NoSuchAnchor", null);
		Engine.RunFrame();
		Assert.Equal(0, DialogManager.Instance.getDialogCount());
		Assert.Empty(dimmer.triggers);
		Assert.Empty(Engine.Exceptions);
	}
}
