using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// функциональность заполнения необходимого значения в аттрибут raw image.
/// </summary>
[RequireComponent(typeof (RawImage))]
public class RawImageCrop : MonoBehaviour {

	private RawImage _raw_image;
	private bool is_initiated;

	/* На что масштабируется текстура (1.0 - без масштабирования) */
	[SerializeField] private float _scale = 1.0f;
	/* Горизонтальный/вертикальный сдвиг обрезки относительно краев изображения. (0, 0) - сдвиг в левый нижний угол */
	[SerializeField] private Vector2 _anchor = new Vector2(0.5f, 0.5f);
	/* Смещение относительно центра обрезки. (0.5, 0.5) - основание обрезки находится в центре, (0, 1) - в левом верхнем углу. */
	[SerializeField] private Vector2 _pivot = new Vector2(0.5f, 0.5f);
	/* Сдвиг текстуры. */
	[SerializeField] private Vector2 _position_shift = new Vector2(0.0f, 0.0f);
	[SerializeField, HideInInspector] private bool _is_use_fixsize;
	[HideInInspector] public Vector2 fixsize = new Vector2();

	public RawImage raw_image {
		get {
			if (_raw_image ==null) 
				_raw_image = gameObject.GetComponent<RawImage>();
			return _raw_image;
		}
	}

	/* Значения */
	public float scale {
		get{ return _scale; }
		set {	
			_scale = value;
			ApplyCrop();
		}
	}
	public Vector2 anchor {
		get{ return _anchor; }
		set {	
			_anchor = value;
			ApplyCrop();
		}
	}
	public Vector2 pivot {
		get{ return _pivot; }
		set {	
			_pivot = value;
			ApplyCrop();
		}
	}
	public Vector2 position_shift {
		get{ return _position_shift; }
		set {	
			_position_shift = value;
			ApplyCrop();
		}
	}
	[HideInInspector]
	public bool is_use_fixsize {
		get{ return _is_use_fixsize; }
		set {
			if (_is_use_fixsize != value) {
				_is_use_fixsize = value;
				// Records the current texture size when fixed size is switched on; with no
				// texture, fixsize keeps its previous value.
				if (_is_use_fixsize && raw_image.texture != null) {
					this.fixsize = new Vector2(raw_image.texture.width, raw_image.texture.height);
				}
			}
		}
	}

	public void SetSpriteUV(Rect _UV)
	{
		// The passed rect is not used; the UV is always recomputed from the texture and crop
		// settings.
		ApplyCrop();
	}

	/* Метод по заполнению значений */
	public void ApplyCrop() {
		
		Texture t = raw_image.texture;
		if (t != null) {
			/* Размеры */
			Vector2 display_size = raw_image.rectTransform.rect.size;
			// With fixed size the crop does not depend on the real texture resolution.
			Vector2 img_real_size = _is_use_fixsize ? fixsize : new Vector2(t.width, t.height);
			/* Масштаб */
			img_real_size = img_real_size * _scale;
			/* Rect */
			float uv_width = display_size.x / img_real_size.x;
			float uv_height = display_size.y / img_real_size.y;
			// Example: uv_width 0.25 with anchor 0.5 gives x 0.375, centering the window; the
			// shift is in scaled image pixels.
			float position_x = _anchor.x - (uv_width * _pivot.x) - (_position_shift.x / img_real_size.x);
			float position_y =  _anchor.y - (uv_height * _pivot.y) - (_position_shift.y / img_real_size.y);
			raw_image.uvRect = new Rect(position_x, position_y, uv_width, uv_height);
			/* Помечаем класс проинициализированным */
			is_initiated = true;
		}

	}

	/* Инциализация обрезки при старте */
	void Start () {
		// Skipped when a crop was already applied, for example by an earlier SetSpriteUV call.
		if (!is_initiated) {
			ApplyCrop();
		}
	}
}
