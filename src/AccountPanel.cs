using UnityEngine;

/// <summary>
/// Login-scene account panel: tab 0 registers an account, tab 1 logs in to one, both with an ID
/// and a password. Confirm checks them: an ID of GameVariables.MIN_ACCOUNT_ID_LENGTH to
/// MAX_ACCOUNT_ID_LENGTH letters or digits and a password of MIN_PASSWORD_LENGHT to
/// MAX_PASSWORD_LENGTH characters without spaces. Accepted, the panel dispatches "update" (tab 0)
/// or "change" (tab 1) and dismisses itself.
/// Refused, the rule shows in red and the password is cleared.
/// </summary>
public class AccountPanel : TabPanel
{
	private readonly Color VALID_COLOR = new Color(254.0f / 255.0f, 227.0f / 255.0f, 153.0f / 255.0f);
	private readonly Color INVALID_COLOR = new Color(208.0f / 255.0f, 64.0f / 255.0f, 64.0f / 255.0f);

	// String table index of the ID and password rule.
	private const int STRING_RULE = 325;

	// Member variables in the unity inspector.
	public UITextField Textfield_ID;
	public UITextField Textfield_Password;
	public BaseUIButton Button_Confirm;
	public GUITextDelegator GUIText_Message;

	/**********************************************************************
     * Family method : Basic execution routine
     **********************************************************************/
	protected override void initialize()
	{
		base.initialize();
		disableUIs();
	}

	protected override void bringInStart()
	{
		base.bringInStart();
		Textfield_ID.Text = string.Empty;
		Textfield_Password.Text = string.Empty;
		GUIText_Message.SetColor(VALID_COLOR);
		GUIText_Message.SetText(StringManager.Instance.GetData(STRING_RULE));
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();
		GUIText_Message.SetVisible(true);
		enableInputs(true);
		Button_Confirm.AddEventListener("selected", onSelectConfirm);
	}

	protected override void dismissStart()
	{
		Button_Confirm.RemoveEventListener("selected", onSelectConfirm);
		disableUIs();
		base.dismissStart();
	}

	/**********************************************************************
     * Private method : Business logics - inspection
     **********************************************************************/
	private void disableUIs()
	{
		GUIText_Message.SetVisible(false);
		enableInputs(false);
	}

	private void enableInputs(bool _value)
	{
		Textfield_ID.controlIsEnabled = _value;
		Textfield_Password.controlIsEnabled = _value;
		Button_Confirm.SetEnable(_value);
	}

	private static bool isValidID(string _id)
	{
		if (_id.Length < GameVariables.MIN_ACCOUNT_ID_LENGTH || _id.Length > GameVariables.MAX_ACCOUNT_ID_LENGTH)
		{
			return false;
		}

		foreach (char letter in _id)
		{
			if (char.IsLetterOrDigit(letter) == false)
			{
				return false;
			}
		}

		return true;
	}

	private static bool isValidPassword(string _password)
	{
		if (_password.Length < GameVariables.MIN_PASSWORD_LENGHT || _password.Length > GameVariables.MAX_PASSWORD_LENGTH)
		{
			return false;
		}

		foreach (char letter in _password)
		{
			if (char.IsWhiteSpace(letter) || char.IsControl(letter))
			{
				return false;
			}
		}

		return true;
	}

	private void onSelectConfirm(BaseEvent _event)
	{
		string id = Textfield_ID.Text;
		string password = Textfield_Password.Text;

		if (isValidID(id) && isValidPassword(password))
		{
			Button_Confirm.RemoveEventListener("selected", onSelectConfirm);
			enableInputs(false);

			DispatchEvent(new BaseEvent(m_selectedIndex == 0 ? "update" : "change", gameObject));
			Dismiss();
		}
		else
		{
			GUIText_Message.SetColor(INVALID_COLOR);
			Textfield_Password.Text = string.Empty;
		}
	}
}
