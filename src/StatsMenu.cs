/*
 * Builds a column of 15 stat rows by cloning a template row downward in Start. TurnOn then fills
 * each row from GameController counters and saved game data and tints alternate rows. Start must
 * run before TurnOn, because rows 1 to 14 exist only after cloning.
 */
using UnityEngine;

public class StatsMenu : MenuBase {
	
	public StatItem statItemCopy;
	public StatItem[] statItems = new StatItem[15];
	
	Color darkerColor = new Color(1,1,0.7f,0.7f);
	
	string[] statNames = new string[] {
			"Races, Solo",
			"Races, Party",
			"Best Distance (yd)",
			"Total Distance (yd)",
			"All Red Roses Collected",
			"All Gold Roses Collected",
			"Barrels Broken",
			"Finish Narrowly Escaped",
			"Boosts Used",
			"Pows Used",
			"Bumpers Used",
			"Freeze Used",
			"Spinwheels Spun",
			"Spinwheels Won",
			"Play Time (sec)"
		};
	public override void Start (){
		base.Start ();
		
		
		// The template itself becomes row 0, so only 14 clones are made.
		statItems[0] = statItemCopy;
		
		Vector3 currentPos = statItemCopy.transform.position;
		float diff = 0.9f;
		// Each clone sits 0.9 below the previous one; row 3 lands 2.7 below the template. Each
		// clone shares the template's parent.
		for(int i=1; i<statItems.Length; i++){
			currentPos.y -= diff;
			
			statItems[i] = Instantiate(statItemCopy, currentPos, Quaternion.identity);
			statItems[i].transform.parent = statItemCopy.transform.parent;
		}
	}
	public override void TurnOn(){
		base.TurnOn();
		
		// Each call uses the current index for both the row and its statNames entry, so adding a
		// stat needs a new name, a larger array and another call in the matching position.
		int index = 0;
		
		statItems[index].TurnOn(statNames[index], GameController.staticGC.racesRunCountSolo+"");
		index++;
		statItems[index].TurnOn(statNames[index], GameController.staticGC.racesRunCountParty+"");
		index++;
		statItems[index].TurnOn(statNames[index], GameController.staticGC.raceRunDistBEST+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.distanceTotal+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.allRedRosesCollected_nospend+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.allGoldRosesCollected_nospend+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.barrelsBroken+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.finishEscaped+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.statBoosts+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.statPows+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.statBumpers+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.statFreezes+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.statSpinwheelUsed+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.statSpinwheelWon+"");
		index++;
		statItems[index].TurnOn(statNames[index], SaveLoadObj.savedGame.gameData.playTimeTotal+"");
		index++;
		
		// Rows 1, 3, 5 and so on through 13 get the dimmer colour on both title and value, giving
		// a striped list. Assigning through .material gives each renderer its own material copy.
		for(int i=1; i<statItems.Length; i+=2){
			statItems[i].gameObject.GetComponent<Renderer>().material.color = darkerColor;
			statItems[i].statValue.gameObject.GetComponent<Renderer>().material.color = darkerColor;
		}
	}
}
