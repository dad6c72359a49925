/*
 * Implements two built-in script functions. cfOpt reads, and optionally changes, a process-wide
 * setting stored in static fields of other classes; the first argument names the setting, matched
 * without regard to case. For every recognised name, the current value goes into RS.retval before
 * any change, so a one-argument call only reads and a two-argument call returns the old value.
 * GarbageCollectFunction forces a .NET garbage collection and then waits for finalizers. Both
 * check their argument count first and report problems through mystack.runtimeError rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Sputnik
{
    #region Opt AHK Function Func()

    /// <summary>
    /// Script function Opt(name[, value]). Its settings are static, so a change lasts for the whole
    /// process and is seen by every later call that uses that class's field.
    /// </summary>
    public sealed class cfOpt : COREFunction
    {
        public cfOpt()
        { }

        public override string Name { get { return "Opt"; } }

        public override void Call(ref Object myObject,
                                  ref ReturnStruct RS,
                                  List<Computable> Params,
                                  STACK paramStack,
                                  STACK mystack)
        {
            string toParse;
            // Only one or two arguments are accepted. Any other count reports a wrong-count error
            // and returns without touching RS.
            if (Params.Count != 1 && Params.Count != 2)
            {
                mystack.runtimeError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() syntax8");
                return;
            }
            // The name is converted with ToString and then lowercased, so "WinTitleMatchMode" and
            // "wintitlematchmode" pick the same case. In each case below, the second argument is
            // read as a double and rounded by Convert.ToInt32, which rounds halves to even: 2.5
            // stores 2 and 3.5 stores 4.
            toParse = paramStack.getValue(Params[0].evaluate(paramStack)).ToString().ToLower();
            switch (toParse)
            {
                case "socketconnectedpoll":
                    // This case and the next end with return, while the rest use break. Nothing
                    // follows the switch, so both ways end the call the same way.
                    RS.retval = cfSocketConnected.SocketConnectedPoll;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        cfSocketConnected.SocketConnectedPoll = toSet;
                    }
                    return;
                case "hotkeydelay":
                    RS.retval = Hotkey.HotKeyDelay;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        Hotkey.HotKeyDelay = toSet;
                    }
                    return;
                case "processnamematchmode":
                    RS.retval = (int)ProcessFuncs.ProcessNameMatchMode;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // Match modes accept only 0 to 4. A value such as 5 or -1 leaves the
                        // switch with the mode unchanged, but RS.retval already holds the current
                        // mode, so the script sees the old value and no error.
                        if (toSet < 0 || toSet > 4)
                            break;
                        ProcessFuncs.ProcessNameMatchMode = (WinFuncs.TitleMatchMode)toSet;
                    }
                    break;
                case "wintextmatchmode":
                    RS.retval = (int)WinFuncs.WinTextMatchMode;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // Same 0 to 4 range as the process-name mode. Out-of-range values are
                        // dropped silently.
                        if (toSet < 0 || toSet > 4)
                            break;
                        WinFuncs.WinTextMatchMode = (WinFuncs.TitleMatchMode)toSet;
                    }
                    break;
                case "wintitlematchmode":
                    RS.retval = (int)WinFuncs.WinTitleMatchMode;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // Same 0 to 4 range. An invalid value keeps the current title mode.
                        if (toSet < 0 || toSet > 4)
                            break;
                        WinFuncs.WinTitleMatchMode = (WinFuncs.TitleMatchMode)toSet;
                    }
                    break;
                case "winwaitdelay":
                    RS.retval = WinFuncs.WinWaitDelay;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // A delay below 1 is ignored, as the wait loops count their timeout down
                        // by it.
                        if (toSet < 1)
                            break;
                        WinFuncs.WinWaitDelay = toSet;
                    }
                    break;
                case "windetectnotitle":
                    // Boolean options are returned as 1 or 0.
                    RS.retval = WinFuncs.WinDetectNoTitle ? 1 : 0;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // Any positive value turns the flag on, and 0 or a negative value turns it
                        // off. For example, 0.4 rounds to 0 and turns it off.
                        WinFuncs.WinDetectNoTitle = toSet > 0;
                    }
                    break;
                case "windetecthiddentext":
                    RS.retval = WinFuncs.WinDetectHiddenText ? 1 : 0;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        WinFuncs.WinDetectHiddenText = toSet > 0;
                    }
                    break;
                case "winsearchchildren":
                    RS.retval = WinFuncs.WinSearchChildren ? 1 : 0;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        WinFuncs.WinSearchChildren = toSet > 0;
                    }
                    break;
                case "sendkeydowndelay":
                    // InitValues runs first whenever bInitalized is false, so the read and the
                    // write below act on fields that have already been set up. The same guard
                    // opens the three send cases that follow.
                    if (!cfSendKeys.bInitalized)
                        cfSendKeys.InitValues();
                    RS.retval = cfSendKeys.m_nKeyDownDelay;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // The key delays have no range check, so any int is stored, including 0 or
                        // a negative value.
                        cfSendKeys.m_nKeyDownDelay = toSet;
                    }
                    break;
                case "sendkeydelay":
                    if (!cfSendKeys.bInitalized)
                        cfSendKeys.InitValues();
                    RS.retval = cfSendKeys.m_nKeyDelay;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        cfSendKeys.m_nKeyDelay = toSet;
                    }
                    break;
                case "sendcapslockmode":
                    if (!cfSendKeys.bInitalized)
                        cfSendKeys.InitValues();
                    RS.retval = cfSendKeys.m_bStoreCapslockMode ? 1 : 0;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // Positive means on, as with the other flags. The previous setting is
                        // returned as 1 or 0.
                        cfSendKeys.m_bStoreCapslockMode = toSet > 0;
                    }
                    break;
                case "sendattachmode":
                    if (!cfSendKeys.bInitalized)
                        cfSendKeys.InitValues();
                    RS.retval = cfSendKeys.m_bAttachMode ? 1 : 0;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        cfSendKeys.m_bAttachMode = toSet > 0;
                    }
                    break;
                case "coordmode":
                    RS.retval = (int)WinFuncs.CoordPixelMode;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // Coordinate modes accept 0 to 2. Anything else leaves the mode unchanged
                        // and returns the current one.
                        if (toSet < 0 || toSet > 2)
                            break;
                        WinFuncs.CoordPixelMode = (WinFuncs.PixelCoordMode)toSet;
                    }
                    break;
                case "coordmodebgr":
                    RS.retval = WinFuncs.ColourModeBGR ? 1 : 0;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // This flag is a colour-order switch stored as a boolean, not a coordinate
                        // mode, so it takes any number: positive means true.
                        WinFuncs.ColourModeBGR = toSet > 0;
                    }
                    break;
                case "coordmodemouse":
                    RS.retval = (int)WinFuncs.CoordMouseMode;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // Same 0 to 2 range as the pixel coordinate mode.
                        if (toSet < 0 || toSet > 2)
                            break;
                        WinFuncs.CoordMouseMode = (WinFuncs.PixelCoordMode)toSet;
                    }
                    break;
                case "mouseclickdelay":
                    // The mouse click delays, like the key delays, are stored without a range
                    // check.
                    RS.retval = cfControlClick.m_nMouseClickDelay;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        cfControlClick.m_nMouseClickDelay = toSet;
                    }
                    break;
                case "mouseclickdowndelay":
                    RS.retval = cfControlClick.m_nMouseClickDownDelay;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        cfControlClick.m_nMouseClickDownDelay = toSet;
                    }
                    break;
                case "mouseclickdragdelay":
                    RS.retval = cfControlClick.m_nMouseClickDragDelay;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        cfControlClick.m_nMouseClickDragDelay = toSet;
                    }
                    break;
                case "coordmodecaret":
                    RS.retval = (int)WinFuncs.CoordCaretMode;
                    if (Params.Count > 1)
                    {
                        int toSet = (int)Convert.ToInt32((double)paramStack.getValue(Params[1].evaluate(paramStack)));
                        // Same 0 to 2 range for the caret coordinate mode.
                        if (toSet < 0 || toSet > 2)
                            break;
                        WinFuncs.CoordCaretMode = (WinFuncs.PixelCoordMode)toSet;
                    }
                    break;

                default:
                    // An unknown name is reported as a wrong-type error that includes the
                    // lowercased name. RS.retval is not set in this case.
                    mystack.runtimeError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, this.Name + "(\"" + toParse + "\") parameter should be string");
                    return;
            }
        }
    }
    #endregion

    #region GC - .Net GC.Collect()
    /// <summary>
    /// Script function GC([n]). It triggers a collection and blocks until finalizers have run, and
    /// it never sets a return value.
    /// </summary>
    public sealed class GarbageCollectFunction : COREFunction
    {
        public GarbageCollectFunction()
        { }

        public override string Name { get { return "GC"; } }

        public override void Call(ref Object myObject,
                                  ref ReturnStruct RS,
                                  List<Computable> Params,
                                  STACK paramStack,
                                  STACK mystack)
        {
            // Accepts zero or one argument. Any other count reports an error and skips collection.
            if (Params.Count != 0 && Params.Count != 1)
            {
                mystack.runtimeError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() syntax9");
                return;
            }

            int nGeneration = 0;

            // The argument is rounded to an int only to choose between the two branches below; it
            // never selects a generation.
            if (Params.Count == 1)
                nGeneration = Convert.ToInt32((double)paramStack.getValue(Params[0].evaluate(paramStack)));

            // Any value above 0 calls GC.Collect with GC.MaxGeneration in Forced mode. A value of
            // 0, a negative value or no argument uses the parameterless GC.Collect.
            if (nGeneration > 0)
                GC.Collect(GC.MaxGeneration, System.GCCollectionMode.Forced);
            else
                GC.Collect();
            // This waits until the finalizer thread has drained its queue, so objects released by
            // the collection have run their finalizers before the script continues.
            GC.WaitForPendingFinalizers();
        }
    }
    #endregion
}
