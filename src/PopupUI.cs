/*
 * Popups sit under a parent object. Show turns that parent on before the base show and switches
 * off touch and mouse on "/UIRoot/Camera". RemoveSelf undoes both after the base removal. The
 * background is a static cache, so the first popup that reads it fixes the object for all popups.
 */
using UnityEngine;

public abstract class PopupUI : BaseUI
{
    static GameObject _back;

    public bool enabledBackground = true;

    public override void Show()
    {
        parentEnabled = true;
        base.Show();
    }

    public override void RemoveSelf()
    {
        base.RemoveSelf();

        parentEnabled = false;
    }

    protected bool parentEnabled
    {
        get
        {
            return transform.parent.gameObject.active;
        }

        set
        {
            GameObject obj = transform.parent.gameObject;

            GameObject go = GameObject.Find("/UIRoot/Camera");
            if (go != null)
            {
                go.GetComponent<UICamera>().useTouch = !value;
                go.GetComponent<UICamera>().useMouse = !value;
            }

            obj.active = value;
        }
    }

    protected GameObject background
    {
        get
        {
            if (_back == null)
            {
                _back = transform.parent.FindChild("Background").gameObject;
            }

            return _back;
        }
    }
}
