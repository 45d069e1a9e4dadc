/*
 * Base row for rank lists. Each frame it compares its world y with the scroll's up and down
 * triggers and calls RankBarMove with the direction and initIndex. Subclasses override SetData to
 * fill their content. The triggers are read in Start, so scroll must be assigned before then.
 */
using UnityEngine;
public class RankBar : MonoBehaviour{
	public RankType rankType;
	public int initIndex = 0;
	public int posIndex = 0;
	private Transform upTrigger;
	private Transform downTrigger;
	protected long dbid;
	protected int rankValue;
	protected int level;
	protected string playerName;
	protected string headImg;

	public RankScollBase scroll;
	void Start(){
		upTrigger = scroll.upTrigger;
		downTrigger = scroll.downTrigger;
	}

	void Update(){
		if(transform.position.y>upTrigger.position.y){
			scroll.RankBarMove(true,initIndex);
		}else if(transform.position.y<downTrigger.position.y){
			scroll.RankBarMove(false,initIndex);
		}
	}

	public virtual void SetData(object data){

	}
}
