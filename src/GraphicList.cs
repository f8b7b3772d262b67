/*
 * Component holding an editable array of graphics that starts empty rather than null.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicList : MonoBehaviour
{
	public Graphic[]	m_graphics		= new Graphic[0];
}
