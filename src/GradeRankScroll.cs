/*
 * Uses RankScollBase's behaviour unchanged under its own component type.
 */
using UnityEngine;

public class GradeRankScroll : RankScollBase {

}
