/*
 * Shows one mail entry with sender, validity text, title and a message line, plus a confirm button
 * whose press is passed up as a "selected" event from this panel's GameObject. SetData(MailInfo)
 * turns the mail's item into a name-and-count line and hands it to the four-argument SetData. That
 * overload builds the remaining-time text from StringManager entries. Bring-in shows the texts and
 * wires the button, and dismissal unwires it and hides everything through DisableUIs.
 */
using UnityEngine;
using SelveLin;

public class LetterItemPanel : BasePanel
{
    public SimpleSprite Image_NewIcon;
    public AlarmableUIButton Button_Confirm;
    public GUITextDelegator GUIText_Nickname;
    public GUITextDelegator GUIText_ValidTime;
    public GUITextDelegator GUIText_Title;
    public GUITextDelegator GUIText_Message;

    public void SetData(string _sender, System.DateTime _validTime, string _title, string _message)
    {
        // The text starts with a fixed label made from entries 189 and 7; the remaining time, or
        // the expired text, is appended after it.
        string text = StringManager.Instance.GetData (189) + " " + StringManager.Instance.GetData (7) + " :";
        // Compare is negative only while the current time is before _validTime; an equal or later
        // time takes the expired branch.
        int dateOffset = System.DateTime.Compare (System.DateTime.Now, _validTime);
        if (dateOffset < 0)
        {
            var timeSpan = _validTime - System.DateTime.Now;
            // More than two whole days appends one fixed entry instead of a count, so 3 days 4
            // hours shows only that entry.
            if (timeSpan.Days > 0)
            {
                if (timeSpan.Days > 2)
                {
                    text += (" " + StringManager.Instance.GetData (173));
                }
                else
                {
                    text += (" " + timeSpan.Days + StringManager.Instance.GetData (6));
                }
            }
            // Hours are shown only when days are two or fewer: 1 day 5 hours gives " 1" + entry 6
            // + " 5" + entry 7. With under one hour left, neither part is added.
            if (timeSpan.Hours > 0 && timeSpan.Days <= 2)
            {
                text += (" " + timeSpan.Hours + StringManager.Instance.GetData (7));
            }
        }
        else
        {
            text += (" " + StringManager.Instance.GetData (56));
        }

        GUIText_Nickname.SetText(_sender);
        GUIText_ValidTime.SetText(text);
        GUIText_Title.SetText(_title);
        GUIText_Message.SetText(_message);
    }
    public void SetData(MailInfo _mailInfo)
    {
        string itemName = string.Empty;
        ItemCategory category = ItemUtility.GetItemCategoryByItemID (_mailInfo.ItemID);
        // Categories other than Item, Cloth and Rune leave the name empty, so the line starts with
        // a space followed by the count.
        switch (category)
        {
        case ItemCategory.Item:
            itemName = DBManager.Instance.GetItemInfoByID (_mailInfo.ItemID).Name;
            break;
        case ItemCategory.Cloth:
            itemName = DBManager.Instance.GetCharInfoByID (_mailInfo.ItemID).Name;
            break;
        case ItemCategory.Rune:
            itemName = DBManager.Instance.GetRuneInfoByID (_mailInfo.ItemID).Name;
            break;
        }
        //formatted (itemNmame + count ea)..
        System.Text.StringBuilder builder = new System.Text.StringBuilder ();
        builder.Append (itemName);
        builder.Append (" ");
        if (category == ItemCategory.Rune)
        {
            // Rune mail fills the %v1 and %v2 placeholders of entry 59 with grade and count; other
            // items append the count followed by entry 131.
            builder.Append (StringManager.Instance.GetData (59).Replace ("%v1", _mailInfo.Grade.ToString ()).Replace ("%v2", _mailInfo.Count.ToString ()));
        }
        else
        {
            builder.Append (_mailInfo.Count);
            builder.Append (StringManager.Instance.GetData (131));
        }
        SetData(_mailInfo.SenderNickname, _mailInfo.ValidTime, _mailInfo.Title, builder.ToString());
    }
    public void SetEnableConfirmButton(bool _value)
    {
        // SetEnable is called only when the state actually changes.
        if (Button_Confirm.IsEnable () != _value)
        {
            Button_Confirm.SetEnable (_value);
        }
    }
    public bool IsEnableConfirmButton()
    {
        return Button_Confirm.IsEnable ();
    }
    protected override void initialize()
    {
        base.initialize();

        DisableUIs ();
    }
    protected override void bringInStart()
    {
        base.bringInStart();
    }
    protected override void bringInEnded()
    {
        GUIText_Nickname.SetVisible(true);
        GUIText_ValidTime.SetVisible(true);
        GUIText_Title.SetVisible(true);
        GUIText_Message.SetVisible(true);


        // The listener is added when bring-in ends and removed in dismissStart, so a dismissed
        // panel does not forward a press.
        Button_Confirm.AddEventListener("selected", onSelectedConfirmButton);
        Button_Confirm.SetEnable (true);
        Button_Confirm.SetAlram (true, true);
        
        base.bringInEnded();
    }
    protected override void dismissStart()
    {
        // The alarm is switched off and the listener removed before the UIs are hidden and the
        // base dismissal starts.
        Button_Confirm.SetAlram (false, true);
        Button_Confirm.RemoveEventListener("selected", onSelectedConfirmButton);

        DisableUIs ();

        base.dismissStart();
    }
    //EVENT METHODS..
    private void onSelectedConfirmButton(BaseEvent _event)
    {
        // Disabling first stops a repeated press from sending a second "selected" before the owner
        // reacts. LetterPanel matches the event target against its item slots.
        Button_Confirm.SetEnable (false);
        SoundManager.Instance.PlayEffect ("30149");
        DispatchEvent (new BaseEvent ("selected", this.gameObject));
    }
    /// <summary>
    /// DisableUIs and EnableUIs hide and restore an item's content without dismissing it; EnableUIs
    /// reverses each step here.
    /// </summary>
    public void DisableUIs()
    {
        Image_NewIcon.gameObject.SetActive (false);
        Button_Confirm.SetEnable (false);
        GUIText_Nickname.SetVisible(false);
        GUIText_ValidTime.SetVisible(false);
        GUIText_Title.SetVisible(false);
        GUIText_Message.SetVisible(false);
    }
    public void EnableUIs()
    {
        Image_NewIcon.gameObject.SetActive (true);
        Button_Confirm.SetEnable (true);
        GUIText_Nickname.SetVisible(true);
        GUIText_ValidTime.SetVisible(true);
        GUIText_Title.SetVisible(true);
        GUIText_Message.SetVisible(true);
    }
}
