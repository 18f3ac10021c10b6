/*
 * GetOverlayGroup reuses a freed group when there is one, or else makes a new one, and tracks it
 * as active. ReleaseOverlayGroup clears the group and pushes it onto the free stack.
 */
using System.Collections.Generic;

/// <summary>
/// Hands out highlight groups; a released group is cleared and reused.
/// </summary>
public class HighlightOverlayRenderManager
{
    private readonly List<HighlightOverlayGroup> activeGroups = new List<HighlightOverlayGroup>();
    private readonly Stack<HighlightOverlayGroup> freeGroups = new Stack<HighlightOverlayGroup>();

    public HighlightOverlayGroup GetOverlayGroup(int priority = 0)
    {
        HighlightOverlayGroup group = freeGroups.Count > 0 ? freeGroups.Pop() : new HighlightOverlayGroup();
        group.priority = priority;
        activeGroups.Add(group);
        return group;
    }

    public void ReleaseOverlayGroup(HighlightOverlayGroup group)
    {
        // A null group, or one that is not active, is ignored, so releasing a group twice cannot
        // push it twice.
        if (group == null || !activeGroups.Remove(group)) return;
        group.Clear();
        freeGroups.Push(group);
    }
}
