// Replaces NGUI's UILabel: holds its text (and the widget's colour etc.); draws nothing.
public class UILabel : UIWidget
{
	public string text = "";
}
