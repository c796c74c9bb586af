/*
 * Draws a nine-point line through the configured transforms with the LineRenderer on this object.
 * Separately, it scrolls the main texture of another object's material horizontally over time.
 * Init snapshots the points' positions once, so later moves of those transforms are not reflected
 * in the line.
 */
using UnityEngine;

[System.Serializable] 
public class LinePoints 
{
	public Transform	_tPoint1;
	public Transform	_tPoint2;
	public Transform	_tPoint3;
	public Transform	_tPoint4;
	public Transform	_tPoint5;
	public Transform	_tPoint6;
	public Transform	_tPoint7;
	public Transform	_tPoint8;
	public Transform	_tPoint9;
}

public class SceneLevelsPackLineEff : MonoBehaviour {
	public LinePoints			_points;
	private Vector3[]			_v3LinePoints;
	public GameObject			_goLine;
	private MeshRenderer		_renderer;
	private LineRenderer		_lineRenderer;
	private float				_fScrollSpeed = -0.6f;

	// Use this for initialization
	void Start () {
		_renderer = _goLine.GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// The offset grows without bound with Time.time. At -0.6 per second it reaches -6 texture
		// widths after 10 s, which looks continuous only if the texture repeats.
		float _fOffset = Time.time * _fScrollSpeed;
		// Reading .material gives this renderer its own material instance, so other objects
		// sharing the material do not scroll.
		_renderer.material.SetTextureOffset("_MainTex", new Vector2(_fOffset, 0f));
	}

	public void Init()
	{
		initPoints();
		_lineRenderer = GetComponent<LineRenderer>();
		initLine();
	}

	private void initPoints(){
		_v3LinePoints = new Vector3[9];
		// World positions are captured here, but useWorldSpace is later turned off, so the
		// renderer draws them relative to this transform.
		_v3LinePoints[0] = _points._tPoint1.position;
		_v3LinePoints[1] = _points._tPoint2.position;
		_v3LinePoints[2] = _points._tPoint3.position;
		_v3LinePoints[3] = _points._tPoint4.position;
		_v3LinePoints[4] = _points._tPoint5.position;
		_v3LinePoints[5] = _points._tPoint6.position;
		_v3LinePoints[6] = _points._tPoint7.position;
		_v3LinePoints[7] = _points._tPoint8.position;
		_v3LinePoints[8] = _points._tPoint9.position;
	}

	private void initLine()
	{
		_lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off; 
		_lineRenderer.receiveShadows = false;
		// Sets both the start and the end width to 0.7, giving the line a constant thickness.
		_lineRenderer.SetWidth(0.7f,0.7f);
		_lineRenderer.useLightProbes = false;
		_lineRenderer.SetVertexCount(_v3LinePoints.Length);
		for(int i = 0; i < _v3LinePoints.Length; i++)
		{
			_lineRenderer.SetPosition(i, _v3LinePoints[i]);
		}
		_lineRenderer.useWorldSpace = false;
	}
}
