/*
 * Keeps the caret of a UIInput inside a scroll view's clipped area while typing. Each Update with
 * input focus and a key held calls UpdateScroll. UpdateScroll measures the caret's vertex bounds
 * and computes clip bounds from the panel shifted by the configured offsets. It then moves the
 * scroll view by the overshoot on each axis and refreshes the scroll bars.
 */
using UnityEngine;

public class FFUIInputScroll : MonoBehaviour
{
    [SerializeField]
    private UIInput textArea;
    [SerializeField]
    private float initialOffsetX;
    [SerializeField]
    private float initialOffsetY;
    [SerializeField]
    private UIPanel scrollViewPanel;
    [SerializeField]
    private UIScrollView scroll;

    private float MinCaretX;
    private float MinCaretY;

    private float MaxCaretX;
    private float MaxCaretY;

    private float minclipX;
    private float maxClipX;
    private float minclipY;
    private float maxClipY;

    private UITexture findCaret()
    {
        return textArea.caret;
    }

    private void CalcCaretLimit(UITexture caret)
    {
        // MaxCaretX stays at float.MinValue when there is no caret or it has no vertices, and
        // UpdateScroll checks for that to skip scrolling. On the y axis, MinCaretY ends as the
        // largest vertex y and MaxCaretY as the smallest.
        MaxCaretX = float.MinValue;
        MinCaretX = float.MaxValue;

        MaxCaretY = float.MaxValue;
        MinCaretY = float.MinValue;

        if (caret == null)
        {
            return;
        }

        foreach (Vector3 vertex in caret.geometry.verts)
        {
            if (vertex.x > MaxCaretX)
            {
                MaxCaretX = vertex.x;
            }
            if (vertex.x < MinCaretX)
            {
                MinCaretX = vertex.x;
            }
            if (vertex.y > MinCaretY)
            {
                MinCaretY = vertex.y;
            }
            if (vertex.y < MaxCaretY)
            {
                MaxCaretY = vertex.y;
            }
        }
    }

    private void CalcScrollViewLimit()
    {
        minclipX = scrollViewPanel.finalClipRegion.x - initialOffsetX;
        maxClipX = minclipX + scrollViewPanel.finalClipRegion.z;

        minclipY = scrollViewPanel.finalClipRegion.y - initialOffsetY;
        // The y range runs downward: maxClipY lies one clip height below minclipY.
        maxClipY = minclipY + scrollViewPanel.finalClipRegion.w * (-1);
    }

    void Update()
    {
        if (UICamera.inputHasFocus && Input.anyKey)
        {
            UpdateScroll();
        }
    }

    public void UpdateScroll()
    {
        UITexture caret = findCaret();
        CalcCaretLimit(caret);
        if (MaxCaretX != float.MinValue)
        {
            CalcScrollViewLimit();

            if (MaxCaretX > minclipX && MaxCaretX < maxClipX)
            {
                //Nothing
            }
            else if (MaxCaretX > maxClipX)
            {
                // Shifts the content left by the overshoot: a caret right edge at 230 against a
                // limit of 200 moves it by -30.
                scroll.MoveRelative(new Vector3(maxClipX - MaxCaretX, 0, 0));
            }
            else if (MinCaretX < minclipX)
            {
                scroll.MoveRelative(new Vector3(minclipX - MinCaretX, 0, 0));
            }

            if (MaxCaretY > minclipY && MaxCaretY < maxClipY)
            {
                //Nothing
            }
            else if (MaxCaretY < maxClipY)
            {
                // Moves the content up when the caret's lowest point is below maxClipY; the next
                // branch moves it down when its highest point is above minclipY.
                scroll.MoveRelative(new Vector3(0, maxClipY - MaxCaretY, 0));
            }
            else if (MinCaretY > minclipY)
            {
                scroll.MoveRelative(new Vector3(0, minclipY - MinCaretY, 0));
            }
        }
        scroll.UpdateScrollbars(true);
    }
}
