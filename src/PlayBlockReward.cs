/*
 * Each play block probes for neighbouring blocks with short raycasts every frame and writes the
 * results into flags on the shared activity object, which holds the progress of a spelling,
 * stacking or counting puzzle. Update picks one of three checks from playArea. Each check runs a
 * horizontal pass and a vertical pass, and each pass stops once the activity's matching completion
 * flag is set. Blocks are told apart by id, which each check compares with the id of the block its
 * ray hits.
 */
using UnityEngine;

public class PlayBlockReward : MonoBehaviour {

	/// <summary>
	/// Selects which check Update runs; a value other than the three handled makes Update do
	/// nothing.
	/// </summary>
	public PlayBlocksCharacter playArea;

	/// <summary>
	/// Compared with neighbour ids; the spelling and counting checks handle 1–5, and BlockCheck
	/// uses 1–6 as slot numbers (id 3 writes index 2).
	/// </summary>
	public int id;

	private CharacterGameUI_Activity_PlayBlocks game;

	// Use this for initialization
	void OnEnable(){
		// Takes the first active instance when the block is enabled; every check dereferences it,
		// so the activity must exist before blocks are enabled.
		game = FindObjectOfType<CharacterGameUI_Activity_PlayBlocks>();
	}

	// Update is called once per frame
	void Update () {
		if(playArea == PlayBlocksCharacter.Peter){
			SpellCheckPeter();
		}else if(playArea == PlayBlocksCharacter.Benjamin){
			BlockCheck();
		}else if(playArea == PlayBlocksCharacter.Lily){
			CountBlocks();
		}
	}

	/// <summary>
	/// Each pass maps this block's id and its neighbour's id onto letter flags; a matching pair
	/// sets flags, and any other block in range clears the flags this id handles.
	/// </summary>
	void SpellCheckPeter(){

		if(!game.hasSpeltPeterHorizontal){
			// The ray starts at the block's centre and points left. Unity raycasts skip a collider
			// that contains the origin, so the block never hits itself, and the 0.2 length limits
			// hits to an adjacent block.
			Ray r = new Ray(transform.position, -transform.right);
			Debug.DrawRay(r.origin, (r.direction * 0.2f));
			RaycastHit hit;
			// A miss, or a hit on something that is not a block, writes nothing, so the flags keep
			// their last values.
			if(Physics.Raycast(r, out hit, 0.2f) && hit.transform.GetComponent<PlayBlockReward>() != null){
				switch(id){
				case 1:
					// Example: block 1 with block 2 to its left sets P and E; with block 4 it sets
					// P and E2; with any other block it clears all three.
					if(hit.transform.GetComponent<PlayBlockReward>().id == 2){
						game.p_horizontalP = true;
						game.p_horizontalE = true;
					}else if(hit.transform.GetComponent<PlayBlockReward>().id == 4){
						 game.p_horizontalP = true;
						 game.p_horizontalE2 = true;
					}else{
						game.p_horizontalP = false;
						game.p_horizontalE = false;
						game.p_horizontalE2 = false;
					}
					break;
				case 2:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 3){
						game.p_horizontalT = true;
					}else if(hit.transform.GetComponent<PlayBlockReward>().id == 5){
						game.p_horizontalR = true;
					}else{
						game.p_horizontalT = false;
						game.p_horizontalR = false;
					}
					break;
				case 3:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 4){
						game.p_horizontalE2 = true;
					}else if(hit.transform.GetComponent<PlayBlockReward>().id == 2){
						game.p_horizontalE = true;
					}else{
						game.p_horizontalE2 = false;
						game.p_horizontalE = false;
					}
					break;
				case 4:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 5){
						game.p_horizontalR = true;
					}else if(hit.transform.GetComponent<PlayBlockReward>().id == 3){
						game.p_horizontalT = true;
					}else{
						game.p_horizontalR = false;
						game.p_horizontalT = false;
					}		
					break;
				// Block 5 writes nothing here; the R flag is set only by blocks 2 and 4.
				case 5:

					break;
				}
			}
		}

		if(!game.hasSpeltPeterVertical){
			// Same table as the horizontal pass, but looking downward and writing the vertical
			// flags.
			Ray r = new Ray(transform.position, -transform.up);
			Debug.DrawRay(r.origin, (r.direction * 0.2f));
			RaycastHit hit;
			if(Physics.Raycast(r, out hit, 0.2f) && hit.transform.GetComponent<PlayBlockReward>() != null){
				switch(id){
				case 1:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 2){
						game.p_verticalP = true;
						game.p_verticalE = true;
					}else if(hit.transform.GetComponent<PlayBlockReward>().id == 4){
						game.p_verticalP = true;
						game.p_verticalE2 = true;
					}else{
						game.p_verticalP = false;
						game.p_verticalE = false;
						game.p_verticalE2 = false;
					}
					break;
				case 2:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 3){
						game.p_verticalT = true;
					}else if(hit.transform.GetComponent<PlayBlockReward>().id == 5){
						game.p_verticalR = true;
					}else{
						game.p_verticalT = false;
						game.p_verticalR = false;
					}
					break;
				case 3:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 4){
						game.p_verticalE2 = true;
					}else if(hit.transform.GetComponent<PlayBlockReward>().id == 2){
						game.p_verticalE = true;
					}else{
						game.p_verticalE2 = false;
						game.p_verticalE = false;
					}
					break;
				case 4:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 5){
						game.p_verticalR = true;
					}else if(hit.transform.GetComponent<PlayBlockReward>().id == 3){
						game.p_verticalT = true;
					}else{
						game.p_verticalR = false;
						game.p_verticalT = false;
					}		
					break;
				case 5:
					break;

				}
			}
		}
	}

	void BlockCheck(){
		if(!game.hasPutFiveBlocksTogetherHorizontal){
			// This check probes along the block's backward axis rather than left or right.
			Ray r = new Ray(transform.position, -transform.forward);
			Debug.DrawRay(r.origin, (r.direction * 0.2f));
			
			RaycastHit hit;
			if(Physics.Raycast(r, out hit, 0.2f) && hit.transform.GetComponent<PlayBlockReward>() != null){
				switch(id){
				case 1:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						// Only the first contact writes: this slot becomes horizontal and its
						// vertical entry is cleared, so a slot counts in one direction at a time.
						if(!game.horizontalBlocks[0]){
							game.horizontalBlocks[0] = true;
							game.verticalBlocks[0] = false;
						}
					}else{
						game.horizontalBlocks[0] = false;
					}
					break;
				case 2:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.horizontalBlocks[1]){
							game.horizontalBlocks[1] = true;
							game.verticalBlocks[1] = false;
						}
					}else{
						game.horizontalBlocks[1] = false;
					}
					break;
				case 3:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.horizontalBlocks[2]){
							game.horizontalBlocks[2] = true;
							game.verticalBlocks[2] = false;
						}
					}else{
						game.horizontalBlocks[2] = false;
					}
					break;
				case 4:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.horizontalBlocks[3]){
							game.horizontalBlocks[3] = true;
							game.verticalBlocks[3] = false;
						}
					}else{
						game.horizontalBlocks[3] = false;
					}
					break;
				case 5:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.horizontalBlocks[4]){
							game.horizontalBlocks[4] = true;
							game.verticalBlocks[4] = false;
						}
					}else{
						game.horizontalBlocks[4] = false;
					}
					break;
				case 6:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.horizontalBlocks[5]){
							game.horizontalBlocks[5] = true;
							game.verticalBlocks[5] = false;
						}
					}else{
						game.horizontalBlocks[5] = false;
					}
					break;
				}
			}else if(id >= 1 && id <= 6){
				// A miss clears this block's slot, so id 3 clears horizontalBlocks[2]; ids outside
				// 1–6 are skipped so the index stays inside the arrays.
				game.horizontalBlocks[id - 1] = false;
			}
		}

		// Runs after the horizontal pass. If both rays hit, the pairing flips from horizontal to
		// vertical within the frame, so the block ends each frame counted vertically.
		if(!game.hasPutFiveBlocksTogetherVertical){
			Ray r = new Ray(transform.position, -transform.up);
			Debug.DrawRay(r.origin, (r.direction * 0.2f));
			
			RaycastHit hit;
			if(Physics.Raycast(r, out hit, 0.2f) && hit.transform.GetComponent<PlayBlockReward>() != null){
				switch(id){
				case 1:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.verticalBlocks[0]){
							game.verticalBlocks[0] = true;
							game.horizontalBlocks[0] = false;
						}
					}else{
						game.verticalBlocks[0] = false;
					}
					break;
				case 2:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.verticalBlocks[1]){
							game.verticalBlocks[1] = true;
							game.horizontalBlocks[1] = false;
						}
					}else{
						game.verticalBlocks[1] = false;
					}
					break;
				case 3:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.verticalBlocks[2]){
							game.verticalBlocks[2] = true;
							game.horizontalBlocks[2] = false;
						}
					}else{
						game.verticalBlocks[2] = false;
					}
					break;
				case 4:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.verticalBlocks[3]){
							game.verticalBlocks[3] = true;
							game.horizontalBlocks[3] = false;
						}
					}else{
						game.verticalBlocks[3] = false;
					}
					break;
				case 5:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.verticalBlocks[4]){
							game.verticalBlocks[4] = true;
							game.horizontalBlocks[4] = false;
						}
					}else{
						game.verticalBlocks[4] = false;
					}
					break;
				case 6:
					if(hit.transform.GetComponent<PlayBlockReward>()){
						if(!game.verticalBlocks[5]){
							game.verticalBlocks[5] = true;
							game.horizontalBlocks[5] = false;
						}
					}else{
						game.verticalBlocks[5] = false;
					}
					break;
				}
			}else if(id >= 1 && id <= 6){
				game.verticalBlocks[id - 1] = false;
			}
		}
	}

	/// <summary>
	/// Block n marks number n when block n+1 lies next to it. The horizontal ray points right,
	/// unlike the left-pointing ray in the spelling check.
	/// </summary>
	void CountBlocks(){
		if(!game.hasCountedToFiveHorizontal){
			Ray r = new Ray(transform.position, transform.right);
			Debug.DrawRay(r.origin, (r.direction * 0.2f));
			
			RaycastHit hit;
			if(Physics.Raycast(r, out hit, 0.2f) && hit.transform.GetComponent<PlayBlockReward>() != null){
				switch(id){
				case 1:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 2){
						game.horizontalNumber1 = true;
					}else{
						game.horizontalNumber1 = false;
					}
					break;
				case 2:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 3){
						game.horizontalNumber2 = true;
					}else{
						game.horizontalNumber2 = false;
					}
					break;
				case 3:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 4){
						game.horizontalNumber3 = true;
					}else{
						game.horizontalNumber3 = false;
					}
					break;
				case 4:
					// Block 4 also marks number 5, because block 5 has no case and never writes a
					// flag.
					if(hit.transform.GetComponent<PlayBlockReward>().id == 5){
						game.horizontalNumber4 = true;
						game.horizontalNumber5 = true;
					}else{
						game.horizontalNumber4 = false;
						game.horizontalNumber5 = false;
					}
					break;				
				}
			}
		}

		if(!game.hasCountedToFiveVertical){
			// Same chain as the horizontal pass, read downward. Misses leave the number flags
			// unchanged.
			Ray r = new Ray(transform.position, -transform.up);
			Debug.DrawRay(r.origin, (r.direction * 0.2f));
			
			RaycastHit hit;
			if(Physics.Raycast(r, out hit, 0.2f) && hit.transform.GetComponent<PlayBlockReward>() != null){
				switch(id){
				case 1:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 2){
						game.verticalNumber1 = true;
					}else{
						game.verticalNumber1 = false;
					}
					break;
				case 2:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 3){
						game.verticalNumber2 = true;
					}else{
						game.verticalNumber2 = false;
					}
					break;
				case 3:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 4){
						game.verticalNumber3 = true;
					}else{
						game.verticalNumber3 = false;
					}
					break;
				case 4:
					if(hit.transform.GetComponent<PlayBlockReward>().id == 5){
						game.verticalNumber4 = true;
						game.verticalNumber5 = true;
					}else{
						game.verticalNumber4 = false;
						game.verticalNumber5 = false;
					}
					break;				
				}
			}
		}
	}
}
