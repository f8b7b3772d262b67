/*
 * Turns keys typed while is_filterEnter is set into a filter string of up to eight characters.
 * Each change is shown on the shared TextMesh and passed to the delegate given to create. create
 * builds nothing while the static is_use_friendFinder switch is off.
 */
using UnityEngine;

public class FriendFinder:MonoBehaviour
{
	public static bool is_use_friendFinder=false;

	public string filter=string.Empty;

	public Vector3 st_pos;
	
	public GameObject
		sp_field,
		sp_icon,
		sp_reset,
		sp_cursor;
	
	/// <summary>
	/// Static, so every FriendFinder writes its text to, and places its cursor from, this same
	/// TextMesh.
	/// </summary>
	public static TextMesh
		textMesh;

	public float
		tm_cur_blink;

	public bool is_filterEnter;


	public delegate void filterSetterDelegate(string filter);

	private filterSetterDelegate filterSetter;

	public static FriendFinder create(Transform _parent, Vector3 _pos, filterSetterDelegate filterDelegate=null)
	{
		if(!is_use_friendFinder)
			return null;

		GameObject go=new GameObject("FriendFinder");
		go.transform.parent=_parent;
		go.transform.localPosition=new Vector3(0,0,0);
		go.transform.localEulerAngles=new Vector3(0,0,0);
		go.transform.localScale=new Vector3(1,1,1);

		// A no-op default keeps filterSetter non-null, so Update can call it on each change
		// without a check.
		if(filterDelegate==null)
		{
			filterDelegate=(string filter)=>{};
		}

		FriendFinder comp=go.AddComponent<FriendFinder>();
		comp.st_pos=_pos;
		comp.filterSetter=filterDelegate;

		comp.init();

		return comp;
	}

	private void init()
	{
		is_filterEnter=false;

		OnResize.AddTrackedObject(transform, objectTransform=>
		                          {
			objectTransform.localPosition=new Vector3(
				objectTransform.parent.position.x,
				objectTransform.parent.position.y,
				0
				);
		});
	}

	void Update()
	{
		// Edits a local copy and compares at the end, so filterSetter runs at most once per frame
		// and only on a real change; abc followed by typed d, backspace, backspace gives ab.
		string filter=this.filter;
		Vector3 cursor=new Vector3(-555, -555, -555);
		
		if(is_filterEnter)
		{
			foreach(char c in Input.inputString)
			{
				if(c=="\b"[0])
				{
					if(filter.Length!=0)
					{
						filter=filter.Substring(0,filter.Length-1);
					}
				}
				else
				{
					if(c=="\n"[0] || c=="\r"[0])
					{
						is_filterEnter=false;
						break;
					}
					else
					{
						// Keeps character codes 32 through 0xF6DF while the filter holds fewer
						// than eight characters.
						if((int)c>31 && (int)c<0xF6E0 && filter.Length<8)
						{
							filter+=c;
						}
					}
				}
			}
			
			tm_cur_blink+=Time.deltaTime;
			// (int)(t*3) is odd for t in [1/3, 2/3), [1, 4/3) and so on, so the cursor shows for a
			// third of a second and then hides for one; when hidden it stays at (-555,-555,-555).
			if((int)(tm_cur_blink*3)%2!=0)
			{
				cursor=textMesh.transform.position+new Vector3(textMesh.renderer.bounds.size.x*0.5f, 0.1f, -0.5f);
			}
		}
		
		if(this.filter!=filter)
		{
			this.filter=filter;
			textMesh.text=this.filter;
			filterSetter(filter);
		}
		
		sp_cursor.transform.position=cursor;
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
		// Stops editing, so a re-enabled finder does not resume taking keys.
		is_filterEnter=false;
	}
}
