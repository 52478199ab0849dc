/*
 * Message dialog whose title and description come from localization keys; Close or Escape returns
 * to the previous menu through GoBack.
 */
using System;

public class UISorryMenu : UIBaseMenu
{
    public UISorryMenu()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        Type = MenuType.Sorry;
    }

    public void Show(string title, string description, bool email = false, params Action[] callbacks)
    {
        base.Show(new Action[0]);
        var labelTitle = GetChildObject<UILabel>("LabelTitle");
        // An empty key keeps whatever text the label already holds, such as the text from an
        // earlier message.
        labelTitle.text = title.Equals(string.Empty) ? labelTitle.text : LocalizeManager.Get(title);
        var labelDesc = GetChildObject<UILabel>("LabelDesc");
        labelDesc.text = description.Equals(string.Empty) ? labelDesc.text : LocalizeManager.Get(description);
        OnBtnClick(GetChildObject<EventButton>("CloseButton"), delegate { UIMainControl.GoBack(); });
    }

    protected override void OnEscape()
    {
        base.OnEscape();
        UIMainControl.GoBack();
    }
}
