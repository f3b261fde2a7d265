/// <summary>
/// A callback that receives the clicked button's index and its text.
/// </summary>
public delegate void onDialogButtonClick(int buttonIndex, string buttonText);
