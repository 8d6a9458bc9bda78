/*
 * Shows a message with one button per given name and reports which name was clicked. Initialize
 * creates the buttons in the order of buttonNames, so a button's index in _buttons is also its
 * name's index; ButtonClick uses that index, raises OnButtonClick and closes. Close removes the
 * listeners before the base close runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogWindowNGUI : BaseInterface
{
    [SerializeField]
    private UILabel _title;

    [SerializeField]
    private UILabel _text;

    public UITable _table;

    public ControlledUIObject ButtonPrefab;

    private List<ControlledUIObject> _buttons;
    private string[] _buttonNames;

    public event Action<string> OnButtonClick;

    public void Initialize(string title, string text, params string[] buttonNames)
    {
        _buttons = new List<ControlledUIObject>();
        _title.text = title;
        _text.text = text;
        if(buttonNames != null && buttonNames.Length > 0)
        {
            _buttonNames = buttonNames;
            foreach(var name in buttonNames)
            {
                var buttonObject = NGUITools.AddChild(_table.gameObject, ButtonPrefab.gameObject);
                var button = buttonObject.GetComponent<ControlledUIObject>();
                var label = button.GetComponentInChildren<UILabel>();

                if(label != null)
                {
                    label.text = name;
                }

                button.Click += ButtonClick;
                _buttons.Add(button);
            }
        }
        _table.Reposition();
    }

    void ButtonClick(GameObject button)
    {
        if(OnButtonClick != null)
        {
            // The clicked object's ControlledUIObject is located in _buttons and its index picks
            // the name: the second button created reports buttonNames[1].
            OnButtonClick(_buttonNames[_buttons.IndexOf(button.GetComponentInChildren<ControlledUIObject>())]);
        }

        StartCoroutine(Close());
    }

    public override System.Collections.IEnumerator Close()
    {
        // Clearing the event and unsubscribing means clicks during closing report nothing further.
        OnButtonClick = null;
        foreach(var button in _buttons)
        {
            button.Click -= ButtonClick;
        }
        yield return StartCoroutine(base.Close());
    }

    public override void OnButtonBackPush()
    {
    }
}
