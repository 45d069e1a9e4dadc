/*
 * Lazily creates one shared SkillType whose four lists group skill names into attack,
 * acceleration, deceleration and large categories. GetInstance builds it on the first call and
 * returns the same object after that.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillType {

    public static SkillType currentType;

    public List<SkillName> attackSkill;
    public List<SkillName> accerateSkill;
    public List<SkillName> decelerateSkill;
    public List<SkillName> largeSkill;

    protected static bool hasInstance {
        get {
            return currentType != null;
        }
    }

    public static SkillType GetInstance() {
        
		if (!hasInstance) {
			 currentType =new SkillType();
		}
		return currentType;
    }

    /// <summary>
    /// The constructor is public and builds fresh lists, so code that calls new directly gets a
    /// separate copy that GetInstance never returns.
    /// </summary>
    public SkillType() {
		attackSkill=new List<SkillName>();
		attackSkill.Add(SkillName.Brick);
		attackSkill.Add(SkillName.TrackingMissile);
		attackSkill.Add(SkillName.Wave);
		attackSkill.Add(SkillName.BoomerangRice);
		attackSkill.Add(SkillName.BoomerangFe);
		attackSkill.Add(SkillName.Mine);
		attackSkill.Add(SkillName.MineFe);
		// BrutaImpact, GloveRice and ScalingCudgel are in both the attack and acceleration lists,
		// and Electric is in both acceleration and deceleration, so one skill can match several
		// categories.
		attackSkill.Add(SkillName.BrutaImpact);
		attackSkill.Add(SkillName.GloveRice);
		attackSkill.Add(SkillName.ScalingCudgel);
		
		accerateSkill=new List<SkillName>();
		accerateSkill.Add(SkillName.Skate);
		accerateSkill.Add(SkillName.Charge);
		accerateSkill.Add(SkillName.Jindowin);
		accerateSkill.Add(SkillName.BrutaImpact);
		accerateSkill.Add(SkillName.GloveRice);
		accerateSkill.Add(SkillName.ScalingCudgel);
		accerateSkill.Add(SkillName.Electric);
		
		decelerateSkill=new List<SkillName>();
		decelerateSkill.Add(SkillName.Gun);
		decelerateSkill.Add(SkillName.BadEggs);
		decelerateSkill.Add(SkillName.Ball);
		decelerateSkill.Add(SkillName.Glue);
		decelerateSkill.Add(SkillName.Wool);
		decelerateSkill.Add(SkillName.Electric);
		
		largeSkill=new List<SkillName>();
		largeSkill.Add(SkillName.DuronBoring);
		largeSkill.Add(SkillName.TrackRain);
		largeSkill.Add(SkillName.Bamboo);
		largeSkill.Add(SkillName.GoldenCudgels);
    }
}
