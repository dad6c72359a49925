namespace Sputnik
{
    /// <summary>
    /// The kind of GUI element a GUIObject wraps.
    /// </summary>
    public enum GUIObjectType
    {
        WINDOW,
        TABPAGE,
        TABSHEET,
        MENU,
        MENUITEM,
        PICTUREBOX,
        PROGRESSBAR,
        TIMER,
        RICHTEXTBOX,
        TEXTBOX,
        BUTTON,
        LABEL,
        CHECKBOX,
        RADIOBUTTON,
        COMBOBOX,
        LISTBOX,
        GROUPBOX,
        DATAGRID,
    }

    /// <summary>
    /// The GUI events that script code can be linked to.
    /// </summary>
    public enum GUILinkType
    {
        CLICK,
        MOUSECLICK,
        MOUSEDOUBLECLICK,
        MOUSEDOWN,
        MOUSEUP,
        MOUSEMOVE,
        KEYDOWN,
        KEYUP,
        KEYPRESS,
        TEXTCHANGED,
        SELECTEDINDEXCHANGED,
        TICK,
        CELLBEGINEDIT,
        CELLENDEDIT,
        DELETINGROW,
        DELETEDROW,
    }
}
