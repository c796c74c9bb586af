/*
 * Serializable holder of integer score values, one field per scoring case; it has no logic, so the
 * values come from serialized data or other code.
 */
using System;
using UnityEngine;

[Serializable]
public class ScoreSystem
{
    public int _iScoreJewel;
    public int _iScoreVertical;
    public int _iScoreHorizontal;
    public int _iScoreAround;
    public int _iScoreSpektrum;
    public int _iScoreHorVerComb;
    public int _iScoreAroundComb;
    public int _iScoreDoubleAroundComb;
    public int _iScoreBlock;
    public int _iScoreBox;
    public int _iScoreCage;
    public int _iScoreHappyMmnt;
    public int _iScoreDownFall;
    public int _iScoreEscape;
}
