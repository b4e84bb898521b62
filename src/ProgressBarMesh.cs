/*
 * Builds a horizontal bar from up to three sprites on the SpriteRender base, spanning x 0 to 1 and
 * y -0.5 to 0.5. Grow style fills left to right with a left cap, a stretched middle and a right
 * cap; Slider style uses one sprite whose texture window slides with progress. Update calls the
 * UpdateProgress hook and rebuilds only when progress has changed, in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("User Interfaces/Progress Bar")]
public class ProgressBarMesh : SpriteRender
{
    public enum Style
    {
        Grow,
        Slider
    }

    public float progress;

    public Style style = Style.Grow;

    /// <summary>
    /// MaxValue differs from any clamped progress, so the first RebuildMesh always builds.
    /// </summary>
    float lastProgress = float.MaxValue;
    
    public float endPieceWidth = .1f;

    public float endPieceUVWidth = .1f;

    Rect[] rect = new Rect[3];

    public float Progress
    {
        get
        {
            return progress;
        }
        set
        {
            progress = Mathf.Min(1.0f, Mathf.Max(0.0f, value));
            RebuildMesh(false);
        }
    }
    public void RebuildMesh(bool forceRebuild)
    {
        // Only a change in progress triggers a rebuild; after changing style or piece widths, pass
        // true.
        if (!forceRebuild && lastProgress == progress)
        {
            return;
        }
        
        if (MaxSprites < 3)
        {
            Setup (3, false, false);
        }
        
        // Clamped again because the public field can be set directly, bypassing the Progress
        // setter.
        progress = Mathf.Min(1, Mathf.Max(0, progress));
        lastProgress = progress;
        
        ClearSprites();
        
        if (style == Style.Grow)
        {
            // With endPieceWidth 0.1 and progress 0.5, the left cap is full (5 capped to 1) and
            // the middle fills (0.5-0.1)/0.8 = 0.5 of its span, reaching x 0.5. rightPiece is then
            // -4, so there is no right cap; at 0.95 the right cap covers x 0.9 to 0.95.
            float endPiece = progress / endPieceWidth;
            if (endPiece > 1f)
                endPiece = 1f;
            
            Rect uv = new Rect(0, 0, endPieceUVWidth * endPiece, 1);
            AddSprite(0, -.5f, endPieceWidth * endPiece, .5f, 0, ref uv); 
            
            float remainder = 1.0f - endPieceWidth * 2;
            float middleWidth = (progress - endPieceWidth) / remainder;
            
            if (middleWidth > 0)
            {
                if (middleWidth > 1f)
                    middleWidth = 1f;
                
                // AddSprite reads the rect's width and height as its right and top edges.
                Rect uv2 = new Rect(endPieceUVWidth, 0, endPieceUVWidth + (1 - endPieceUVWidth * 2) * middleWidth, 1);
                AddSprite(endPieceWidth, -.5f, endPieceWidth + remainder * middleWidth, .5f, 0, ref uv2);
            }
            float rightPiece = (progress - remainder - endPieceWidth) / endPieceWidth;
            
            if (rightPiece > 0)
            {
                if (rightPiece > 1)
                    rightPiece = 1;
                
                Rect uv3 = new Rect(1 - endPieceUVWidth, 0, 1, 1);
                
                float rightStart = 1 - endPieceWidth;
                
                AddSprite(rightStart, -.5f, rightStart + endPieceWidth * rightPiece, .5f, 0, ref uv3);
            }
        }
        if (style == Style.Slider)
        {
            // Shows the right-hand part of the texture: at 0.3 the uv spans x 0.7 to 1 on a sprite
            // 0.3 wide.
            Rect uv4 = new Rect(1 - progress, 0, 1, 1);
            AddSprite(0, -.5f, progress, .5f, 0, ref uv4);
        }
    }

    public virtual void UpdateProgress()
    {

    }

    void Awake()
    {
        Setup (3, false, false);
        rect[0] = new Rect(0, 0, endPieceWidth, 1f);
        rect[1] = new Rect(endPieceWidth, 0,  1f - endPieceWidth*2, 1f);
        rect[2] = new Rect(1f - endPieceWidth, 0, endPieceWidth, 1f);
    }

    void Update()
    {
        UpdateProgress();
        RebuildMesh(false);
    }
}
