/*
 * Adds nothing to the utility unit render it derives from.
 */
using UnityEngine;

public class TradeTerminalUtilityUnitRender : UtilityUnitRender {
}
