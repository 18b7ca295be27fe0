/*
 * Hides this marker's renderer, spawns the power-up prefab as a sibling and shows one of its
 * children. With power None the child is chosen at random; otherwise every child whose name
 * contains the enum value's name is shown.
 */
using UnityEngine;

public class Powerupinstance : MonoBehaviour {

	public GameObject Powerprefab;
	private GameObject[] Powers;
	public enum Powername{
		None,Nitro,Shield,Magnet,Invisible,Doublecoin		
	}
	
	public Powername power = Powername.None;
	
	private GameObject obj;
	
	// Use this for initialization
	void Start () {
		
		if(GetComponent<Renderer>()){
			GetComponent<Renderer>().enabled = false;
		}
		
		obj = Instantiate(Powerprefab,transform.position,transform.rotation) as GameObject;
		obj.transform.parent = transform.parent;
		
		Powers = new GameObject[obj.transform.childCount];
		
		int ind =0;
		foreach(Transform child in obj.transform){
			Powers[ind] = child.gameObject;
			Powers[ind].SetActive(false);
			ind ++;
		}
		if(power == Powername.None){
			// Integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
			Powers[Random.Range(0,Powers.Length)].SetActive(true);
		}else{
			Enablepower(power.ToString());
		}
		
	}
	
	private void Enablepower(string Name){
		
		foreach(Transform child in obj.transform){
			if(child.name.Contains(Name)){
				child.gameObject.SetActive(true);
			}else{
				child.gameObject.SetActive(false);
			}
		}
		
		
	}
	
}
