/*
 * Runs the battle floor's progress-icon animation, the fades of each board cell's background and
 * sweeps that apply one call to every piece on the board. floorProgressMain raises progressValue
 * toward progressValueTarget by one step at a time, with at least 0.025 seconds between steps, and
 * then updates the icon's position. setPieceBgFadeOut and setPieceBgFadeIn set up a five-step fade
 * on each cell, and pieceBgFadeMain plays one step per call. Each loop walks pzlMas as 6 by 5
 * cells and skips a cell whose pzl index is -1.
 */
using UnityEngine;

public partial class battleMain : MonoBehaviour
{
    private void floorProgressMain()
    {
        // Progress only climbs, so nothing happens once the value has reached the target or gone
        // past it.
        if (this.progressValue >= this.progressValueTarget)
        {
            return;
        }

        // The wait counts down by frame time and is clamped at zero, so a long frame does not
        // carry a negative remainder forward.
        this.progressAddWait -= Time.deltaTime;
        if (this.progressAddWait < (float)0)
        {
            this.progressAddWait = (float)0;
        }

        if (this.progressAddWait > (float)0)
        {
            return;
        }

        // The clamp keeps the last step from overshooting: with a value of 95, a step of 10 and a
        // target of 100, the result is 100, not 105.
        this.progressValue += this.progressValueAdd;
        if (this.progressValue > this.progressValueTarget)
        {
            this.progressValue = this.progressValueTarget;
        }

        this.updateFloorProgressPosition();
        // At most one step is taken per call, so steps come no closer than 0.025 seconds apart at
        // any frame rate.
        this.progressAddWait = (float)0.025;
    }

    private void updateFloorProgressPosition()
    {
        float progress = (float)0;

        // Maps the value to a share of the icon's travel: 50 out of a progressValueMax of 200
        // moves the icon a quarter of progressDistanceMax from its base X. Values above the
        // maximum are capped at the end of the track.
        progress = this.progressValue * battleMain.progressDistanceMax / (float)this.progressValueMax;
        if (progress > battleMain.progressDistanceMax)
        {
            progress = battleMain.progressDistanceMax;
        }
        Util.SetLocalX(this.progressIconTransform, this.progressIconBasePostionX + progress);
    }

    private void setPieceBgFadeOut()
    {
        for (int j = 0; j < 6; ++j)
        {
            for (int i = 0; i < 5; ++i)
            {
                // Alpha starts at 1 and falls 0.3 per step, so 1, 0.7, 0.4, 0.1, then clamped to
                // 0. The fifth step leaves it at 0.
                pzlMas[j][i].bgObjSprite.alpha = (float)1;
                pzlMas[j][i].bgObjFadeValue = (float)-0.3;
                pzlMas[j][i].bgObjFadeCount = 5;
            }
        }

        this.changeDispPieceBoard(false);
    }

    private void setPieceBgFadeIn()
    {
        for (int j = 0; j < 6; ++j)
        {
            for (int i = 0; i < 5; ++i)
            {
                // Cells with a broken floor or a volcano gimmick stay hidden with no fade pending.
                // All other cells rise from 0 over the same five steps and are clamped at 1.
                if (this.checkFloorBrokenBoard(this.stageNo, j, i) || this.checkFloorBoardGimmickVolcano(this.stageNo, j, i))
                {
                    pzlMas[j][i].bgObjSprite.alpha = (float)0;
                    pzlMas[j][i].bgObjFadeValue = (float)0;
                    pzlMas[j][i].bgObjFadeCount = 0;
                }
                else
                {
                    pzlMas[j][i].bgObjSprite.alpha = (float)0;
                    pzlMas[j][i].bgObjFadeValue = (float)0.3;
                    pzlMas[j][i].bgObjFadeCount = 5;
                }
            }
        }

        this.changeDispPieceBoard(true);
    }

    private void pieceBgFadeMain()
    {
        for (int j = 0; j < 6; ++j)
        {
            for (int i = 0; i < 5; ++i)
            {
                // Each cell fades on its own and stops once its count reaches zero.
                if (pzlMas[j][i].bgObjFadeCount > 0)
                {
                    pzlMas[j][i].bgObjSprite.alpha += pzlMas[j][i].bgObjFadeValue;
                    if (pzlMas[j][i].bgObjSprite.alpha > (float)1)
                    {
                        pzlMas[j][i].bgObjSprite.alpha = (float)1;
                    }
                    if (pzlMas[j][i].bgObjSprite.alpha < (float)0)
                    {
                        pzlMas[j][i].bgObjSprite.alpha = (float)0;
                    }

                    --pzlMas[j][i].bgObjFadeCount;
                }
            }
        }
    }

    private void checkPieceBg(int _x, int _y)
    {
        int i = this.pzlMas[_x][_y].pzl;
        if (i == -1)
        {
            return;
        }

        // Hides the background under broken spaces, enemy cores and gimmick pieces, and shows it
        // under any other piece. _x indexes the first dimension of pzlMas (0 to 5) and _y the
        // second.
        if (this.checkBrokenSpace(i) || this.checkEnemyCore(this.pzl[i].type, true) || this.checkGimmickPiece(i))
        {
            this.pzlMas[_x][_y].bgObjSprite.alpha = (float)0;
        }
        else
        {
            this.pzlMas[_x][_y].bgObjSprite.alpha = (float)1;
        }
    }

    private void pieceSpriteFrontChange()
    {
        int i;
        for (int j = 0; j < 6; ++j)
        {
            for (int k = 0; k < 5; k++)
            {
                i = this.pzlMas[j][k].pzl;
                if (i == -1)
                {
                    continue;
                }

                this.pzl[i].changeDefaultSprite();
            }
        }
    }

    private void pieceMoveEnd()
    {
        int i;
        for (int j = 0; j < 6; ++j)
        {
            for (int k = 0; k < 5; k++)
            {
                i = this.pzlMas[j][k].pzl;
                if (i == -1)
                {
                    continue;
                }

                pzl[i].floorMoveEnd();
            }
        }
    }

    private void pieceChangeMove(bool _move)
    {
        int i;
        for (int j = 0; j < 6; ++j)
        {
            for (int k = 0; k < 5; k++)
            {
                i = this.pzlMas[j][k].pzl;
                if (i == -1)
                {
                    continue;
                }

                // true switches every piece into floor movement, and false switches every piece
                // out of it.
                if (_move)
                {
                    pzl[i].changeFloorMove();
                }
                else
                {
                    pzl[i].changeFloorMoveEnd();
                }
            }
        }
    }
}
