/*
 * Panel phases that run from appearing through widening, viewing and squeezing to hiding and
 * waiting.
 */
using UnityEngine;

public enum PanelState
{
    MOVE_APPEREANCE,
    WIDENING,
    VIEWED,
    SQUEEZE,
    MOVE_HIDING,
    WAIT
}
