/*
 * Growth task row whose behaviour comes unchanged from TaskBar.
 */
using UnityEngine;

public class TaskGrowthBar : TaskBar
{
}
