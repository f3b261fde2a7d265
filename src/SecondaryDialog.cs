// A dialog opened over a menu; MenuManager closes the open ones when back is pressed.
public interface SecondaryDialog {
	void closeDialog();
}
