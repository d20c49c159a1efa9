/*
 * Snaps the object once at Start into the center of a grid cell. It casts a ray down onto layer 0
 * from 100 units above, rounds the hit point's x and z to multiples of the grid size, keeps the
 * object's own height and adds half a cell.
 */
using UnityEngine;

public class Gridify : MonoBehaviour
{
	public Vector3 gridPosition;
	public Vector3 position;
	
	public bool snapToGrid = true;
	public float gridSizeX = 4f;
	public float gridSizeZ = 4f;
	private float halfX, halfZ;
	private LayerMask layerMask = 1 << 0;
	
	void Start ()
	{
		halfX = gridSizeX * 0.5f;
		halfZ = gridSizeZ * 0.5f;

		Ray ray = new Ray(gameObject.transform.position.AddY(100f), Vector3.down);
		RaycastHit rayCastHit = new RaycastHit();

		bool result = Physics.Raycast(ray, out rayCastHit, Mathf.Infinity, layerMask);
		
		if(result)
		{
			// The bounds of the collider that was hit; their size is read here but not used.
			Bounds bounds = rayCastHit.collider.bounds;
			Vector3 size = bounds.size;
			
			gridPosition = rayCastHit.point;
			// Example with a grid size of 4: x = 5.3 gives round(1.325) = 1, so the cell edge is
			// at 4; adding halfX 2 puts the object at 6, the cell center.
			gridPosition.x = Mathf.Round(gridPosition.x / gridSizeX) * gridSizeX;
			gridPosition.y = gameObject.transform.position.y;
			gridPosition.z = Mathf.Round(gridPosition.z / gridSizeZ) * gridSizeZ;
			
			// If the ray hits nothing, the object stays where it is.
			gameObject.transform.position = gridPosition + new Vector3(halfX, 0f, halfZ);
		}
	}
}
