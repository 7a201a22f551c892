using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class Game_Funcs : MonoBehaviour {

	//misc things
	public static float Range(Vector3 src, Vector3 dst){
		float d_x = Mathf.Abs( dst.x - src.x ); 
		float d_y = Mathf.Abs( dst.y - src.y ); 
		// Only x and y count, so z depth never changes the distance; (0,0) to (3,4) gives 5.
		return Mathf.Sqrt((d_x*d_x)+(d_y*d_y)); 
	}


	
	//returns the angle to point
	public static float Angle( Vector3 src, Vector3 dst ){
		float a = Mathf.Atan2((-1f)*(src.y-dst.y),dst.x-src.x);
		
		// Atan2 returns -180 to 180 degrees; negatives are shifted up by 360, so -90 becomes 270.
		if(a <0f)
			a+= Mathf.PI*2;
		else if(a> Mathf.PI)
			a-= Mathf.PI*2;
		
		return (a*Mathf.Rad2Deg);
	}

	//angle A relative to angle B, for infinite things this means as long as the value is invariant of magnitude, it'll work
	public static float Angle_Dir( Vector3 A, Vector3 B ){
		//This is weird, but it's what's needed to get it to work properly for inverts
		return (-A.x)*B.y + A.y*B.x; 
	}



	//will only add from a certain heirarchy
	public static List<GameObject> Advanced_List_Add( GameObject[] list, string needs_parent="" ){//super simple one right here
		List<GameObject> result = new List<GameObject>();

		foreach( GameObject t in list ){
			// An empty needs_parent keeps every object; otherwise an object is kept only if some
			// ancestor has that exact name.
			if( needs_parent != string.Empty ){//will be true if using new behaviour
				//We need to track up to see if the object has a parent aswell
				Transform tr = t.transform.parent;

				while( tr != null ){//while it's not the global parent
					if( tr.gameObject.name == needs_parent ){
						result.Add( t );
						break;
					}
					else
						tr = tr.parent;
				}
			}
			else
				result.Add(t);

		}
		return result;
	}

	public static List<GameObject> Merge_List( List<GameObject> list1, List<GameObject> list2 ){//super simple one right here
		// list1 is changed in place and returned, so the caller's first list also gains the items.
		List<GameObject> merged = list1;
		foreach( GameObject t in list2 ){
			// Contains makes each merge linear per item, and duplicates already inside list1 are
			// kept.
			if( !merged.Contains( t ) )
				merged.Add( t );
		}
		return merged;
	}
}
