using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each tile after the second adds three points: two elbow points one unit beyond the corner, plus
/// the tile itself. Length counts 2 per elbow plus 186 per straight step or 186·√2 per diagonal
/// step.
/// </summary>
public class ConnectLine : MonoBehaviour
{
	float _Length = 0;
	bool _Enabled = false;
	List<Vector2> _Points;

	public Material _Material;

	LineRenderer _Liner;

	float SQRT2 = Mathf.Sqrt(2);
	/// <summary>
	/// Squared tile size; a step longer than this counts as diagonal.
	/// </summary>
	float SQRTTILE = 186 * 186;

	void Start()
	{
		_Liner = gameObject.AddComponent<LineRenderer>();
		_Liner.material = _Material;
		_Liner.useWorldSpace = false;
		_Liner.SetVertexCount(0);
		_Liner.SetWidth(98, 98);
		_Points = new List<Vector2>();
		disable();
	}

	void Update()
	{
		if(_Enabled && _Points.Count > 1)
		{
			// Scrolls the texture so the line looks animated.
			_Liner.material.mainTextureOffset += new Vector2(1 * Time.deltaTime, 0);
		}
	}

	//diagonal check
	public void removeLast()
	{
		//only other option is the base starter tile connect drag
		if(_Points.Count <= 2)
		{
			_Points.RemoveAt(_Points.Count - 1);
			_Length = 0;
		}
		// get the last elbow, then the next, then the last,
		//and then backtrack the distance
		else
		{
			// Undoes add(): the 2 for the elbow plus the step length, then drops the two elbow
			// points and the tile point.
			_Length -= 2;
			if((_Points[_Points.Count - 1] - _Points[_Points.Count - 2]).sqrMagnitude > SQRTTILE)
			{
				_Length -= SQRT2 * 186;
			}
			else
			{
				_Length -= 186;
			}
			_Points.RemoveAt(_Points.Count - 1);
			_Points.RemoveAt(_Points.Count - 1);
			_Points.RemoveAt(_Points.Count - 1);
		}

		_Enabled = (_Points.Count > 1);
		_Liner.enabled = _Enabled;

		if(_Length != 0)
		{
			// Tiles the texture once for every 186 units of length.
			_Liner.material.mainTextureScale = new Vector2(_Length / 186, 1);
		}

		updatePoints();
	}

	//must be called before add so that the colors are right
	public void setColorByType(int type)
	{
		Color c = Color.white;
		if(GameModeAssets.get().LineColors.TryGetValue(type, out c))
		{
			_Liner.SetColors(c, c);
		}
	}

	public void add(Vector2 vector)
	{
		int count = _Points.Count;
		if(count < 2)
		{
			if(count == 1)
			{
				Vector2 lastPoint = _Points[count - 1];
				Vector2 diff = vector - lastPoint;

				//normally diagonals are 2.828427 -> more like 3 with a tile size of 186
				//assume we never skip lines so just check this one
				if(diff.sqrMagnitude > SQRTTILE)
				{
					_Length += SQRT2 * 186; // dang expensive
				}
				else
				{
					_Length += 186;
				}
			}
			else
			{
				_Length = 0;
			}
			_Points.Add(vector);
		}
		else
		{
			//reverse push in case - diagonals.
			Vector2 p0 = _Points[count - 2];
			Vector2 p1 = _Points[count - 1];

			Vector2 dir1 = p1 - p0;
			Vector2 dir2 = vector - p1;

			_Length += 2;
			if(dir2.sqrMagnitude > SQRTTILE)
			{
				_Length += SQRT2 * 186; // dang expensive
			}
			else
			{
				_Length += 186;
			}

			dir1 = dir1.normalized;
			dir2 = dir2.normalized;

			_Points.Add(p1 + dir1);
			_Points.Add(p1 + dir1 + dir2);
			_Points.Add(vector);
		}

		_Enabled = (_Points.Count > 1);
		_Liner.enabled = _Enabled;

		if(_Length != 0)
		{
			_Liner.material.mainTextureScale = new Vector2(_Length / 186, 1);
		}

		updatePoints();
	}

	void updatePoints()
	{
		int count = _Points.Count;
		_Liner.SetVertexCount(count);
		while((--count) >= 0)
		{
			_Liner.SetPosition(count, _Points[count]);
		}
	}

	public void disable()
	{
		_Length = 0;
		_Enabled = false;

		if(_Liner != null)
		{
			_Liner.enabled = false;
		}
	}

	public void clear()
	{
		_Points.Clear();
		updatePoints();
	}
}
