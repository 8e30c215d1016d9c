/*
 * Keeps a static list, shared by every screen, of the screens that are shown, so that a back
 * command can close the most recent one. Setting selfEnabled switches both the GameObject and this
 * component, and it adds or removes the screen from the list when addShowList is set.
 * OnBackCommand takes the last entry. If that screen has already gone inactive, it drops it and
 * tries again.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseUI : MonoBehaviour 
{
    public bool addShowList = true;
	
    protected static List<BaseUI> _showList = new List<BaseUI>();

	public virtual void Show()
    {
        selfEnabled = true;
	}

    public virtual void Hide()
    {
        RemoveSelf();
	}

    public virtual void RemoveSelf()
    {
        selfEnabled = false;
    }

    protected virtual bool selfEnabled
    {
        get
        {
            return gameObject.activeSelf && enabled;
        }
        set
        {
            gameObject.SetActive(value);
            enabled = value;

            if (addShowList)
            {
                if (value)
                {
                    // This check keeps each screen in the list at most once, so calling Show twice
                    // still leaves a single entry.
                    if (!_showList.Contains(this))
                    {
                        _showList.Add(this);
                    }
                }
                else if (_showList.Contains(this))
                {
                    _showList.Remove(this);
                }
            }
        }
    }

    protected virtual void _OnBackCommand()
    {
        Hide();
    }

	public static void OnBackCommand()
	{
		if (_showList.Count > 0)
		{
			BaseUI ui = _showList[_showList.Count - 1];
			if (ui.selfEnabled)
			{
				ui._OnBackCommand();
			}
			else
			{
                _showList.RemoveAt(_showList.Count - 1);
				OnBackCommand();
			}
		}
	}

    public static void ClearShowList()
    {
        _showList.Clear();
    }
}
