/*
 * Estimates the total points spent on the four locally stored status levels. When that total
 * reaches a limit, it sets hack_flag and stores PASS as 1. Check_Hack reads the levels from
 * ObscuredPrefs and sums the per-level costs through LevelUP and Level_NeedPoint. It compares the
 * sum with heck_point, which a stored HACK_POINT above ten million overrides.
 */
using UnityEngine;

public class HackCheck : MonoBehaviour {

	public int Attack_Level;
	public int Defence_Level;
	public int Speed_Level;
	public int Strngth_Level;
	
	public float need_point;
	public bool hack_flag = false;	
	public float heck_point = 30000000;
    
	
	void Start(){
    }
	
	public void Check_Hack()
	{
			int pay_flag= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("EFFECT_WOLF_FIRE");
			Debug.Log("pay_flag: " + pay_flag);
			// A stored value of 2 skips the whole check and leaves every field unchanged.
			if(pay_flag == 2)
			{
					return;
			}
			
			Attack_Level= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("STATUS_LEVEL_0");
			Defence_Level= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("STATUS_LEVEL_1");
			Speed_Level= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("STATUS_LEVEL_2");
			Strngth_Level= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("STATUS_LEVEL_3");
			
			Debug.Log("Attack_Level: " + Attack_Level);
			Debug.Log("Defence_Level: " + Defence_Level);
			Debug.Log("Speed_Level: " + Speed_Level);
			Debug.Log("Strngth_Level: " + Strngth_Level);
			
			need_point = LevelUP(0, Attack_Level);
			need_point += LevelUP(1, Defence_Level);
			need_point += LevelUP(2, Speed_Level);
			need_point += LevelUP(3, Strngth_Level);
			
			Debug.Log("need_point: " + need_point);
			
			float heck_point_temp = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("HACK_POINT");
			Debug.Log("heck_point_temp: " + heck_point_temp);
			// A stored limit at or below ten million keeps the current heck_point.
			if(heck_point_temp > 10000000)
			{
					heck_point = heck_point_temp;
			}
			Debug.Log("heck_point: " + heck_point);
			
			if(need_point >= heck_point)
			{
					Debug.Log("Start Data Init=================");
					hack_flag = true;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PASS", 1);
			}
	}
	
	float LevelUP(int type, int level)
	{
			float value=0;
			// Sums the costs of levels 1 through level, so a level of 0 or below returns 0. For
			// type 0 and level 2 the sum is 1960 + 2440 = 4400.
			for(int i=1; i<level + 1; i++)
			{
					value += Level_NeedPoint(type, i);
			}
			
			return value;
	}
	
	int Level_NeedPoint(int type, int level)
	{							
			// Cost rises linearly with level and falls with type, and the cast truncates the
			// fraction. For type 0 and level 1: 1000 + (int)(2000 * 0.48) = 1960.
			int value = 1000 + (int)(1000 * (level+1) * (0.48 - (type * 0.1)));
			
			return value;
	}
}
