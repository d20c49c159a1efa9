/*
 * Provides mesh utilities that find vertices by position and normal, bake per-vertex sky-light and
 * shadow intensities with physics line casts, and blur vertex colours. BuildAdjacentVerticesTable
 * groups each vertex with its triangle neighbours, merging split copies that share position and
 * normal, and BlurVertexColors consumes that table. The intensity methods write into a
 * caller-supplied array indexed like the mesh vertices, so it needs at least vertexCount entries.
 * Both the intensity and table code treat vertices within 0.1 degrees of normal angle at one
 * position as the same point.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MeshExtension {

	#region Vertices

    /// <summary>
    /// Compares in local space using squared distances, so no square roots are taken; on ties the
    /// first vertex wins, and an empty mesh returns the transform's origin in world space.
    /// </summary>
    public static Vector3 GetNearestVertexTo(this Mesh aMesh, Transform aTransform, Vector3 aPosition) {
        // convert point to local space
        aPosition = aTransform.InverseTransformPoint(aPosition);

        float _MinimumDistance = float.PositiveInfinity;
        Vector3 _NearestVertex = Vector3.zero;

        foreach (Vector3 aVertex in aMesh.vertices) {
            Vector3 _Offset = aPosition - aVertex;
            float _SqrDistance = _Offset.sqrMagnitude;
            if (_SqrDistance < _MinimumDistance) {
                _MinimumDistance = _SqrDistance;
                _NearestVertex = aVertex;
            }
        }

        // convert nearest vertex back to world space
        return aTransform.TransformPoint(_NearestVertex);
    }

    /// <summary>
    /// Returns every index at that position, since split vertices share positions; uses Unity's
    /// approximate Vector3 equality and returns an empty list when nothing matches.
    /// </summary>
    public static List<int> GetVertexIndex(this Mesh aMesh, Vector3 aVertex) {
        List<int>   _IndexList = new List<int>();

        int _Index = -1;
        foreach (Vector3 _VertexPosition in aMesh.vertices) {
            _Index ++;
            if (aVertex == _VertexPosition) {
                _IndexList.Add(_Index);
            }
        }

        return _IndexList;
    }

    /// <summary>
    /// Finds other vertices at exactly the source's position whose normal is within 0.1 degrees,
    /// excluding the source itself; the mesh needs normals and aSource must be a valid index.
    /// </summary>
    public static List<int> GetSimilarVertices(this Mesh aMesh, int aSource) {
    	List<int> _VertexIndexes = new List<int>();
    	
    	Vector3[] _VertexPositions = aMesh.vertices;
    	Vector3[] _VertexNormals = aMesh.normals;
    	
    	Vector3 _SourcePosition = _VertexPositions[aSource];
    	Vector3 _SourceNormal = _VertexNormals[aSource];
    	
    	for (int i = 0; i < _VertexPositions.Length; i ++) {
    		if (i == aSource) {
    			continue;
    		}
    		
    		if (_VertexPositions[i] == _SourcePosition && Vector3.Angle(_SourceNormal, _VertexNormals[i]) <= 0.1f) {
    			_VertexIndexes.Add(i);
    		}
    	}

    	return _VertexIndexes;
    }

	#endregion

	#region Intensity

	/// <summary>
	/// Each unblocked sample adds 1/samples.Count. For example, with 10 samples where 6 face the
	/// normal and 4 of those are unobstructed, the vertex gets 0.4. With an empty sample list
	/// nothing is added, so every vertex gets 0.
	/// </summary>
	public static void GetSkyLightIntensity(this Mesh aMesh, float[] aSourceArray, Transform aTransform, List<Vector3> aSamples) {
        // sky and ambient occlusion
        // (shoot rays in many directions to determine the amount of sky light)
        float _Strength = 1.0f / aSamples.Count;

        int[] _Triangles = aMesh.triangles;
        Vector3[] _Vertexes = aMesh.vertices;
        Vector3[] _Normals = aMesh.normals;
        Color[] _Colors = new Color[_Vertexes.Length];

        // int.MinValue sets only bit 31, so only colliders on layer 31 can block the casts.
        int _LayerMask = int.MinValue;

        Vector3 _Vertex, _Normal;
        float _Intensity;

        int _VertexCount = aMesh.vertexCount;
        // The cache is keyed by world position and keeps only the last normal stored there, so a
        // split vertex reuses a value only when its normal matches that stored one within 0.1
        // degrees.
        Dictionary<Vector3, VertexIntensityHolder> _OldVertexIntensityHolders = new Dictionary<Vector3, VertexIntensityHolder>();
        VertexIntensityHolder _VertexIntensityHolder;

        for (int i = 0; i < _VertexCount; i ++) {
        	_Vertex = aTransform.TransformPoint(_Vertexes[i]);
        	_Normal = aTransform.TransformDirection(_Normals[i]);
        	_Intensity = 0;

            // Check if the vertex intensity has already been caluclated
        	if (_OldVertexIntensityHolders.ContainsKey(_Vertex) && Vector3.Angle(_Normal, _OldVertexIntensityHolders[_Vertex].normal) <= 0.1f) {
        		aSourceArray[i] = _OldVertexIntensityHolders[_Vertex].intensity;
        		continue;
        	}

            // Go over all the samples and raise the intensity for each unblocked one.
            foreach (Vector3 anOffset in aSamples) {
                // Samples pointing into or along the surface are skipped and add nothing.
                if (Vector3.Dot(anOffset, _Normal) <= 0) {
                    continue;
                }
                else if (Physics.Linecast(_Vertex + anOffset * 100f, _Vertex + anOffset * 0.001f, _LayerMask) == false) {
                    _Intensity += _Strength;
                }
           }

           // At last set/cache the intensity.
	   		aSourceArray[i] = _Intensity;
           	_VertexIntensityHolder = new VertexIntensityHolder(_Normal, _Intensity);
       		_OldVertexIntensityHolders[_Vertex] = _VertexIntensityHolder;
        }
	}

	/// <summary>
	/// Writes 1 for a lit vertex and 0 otherwise. aLightDirection is the direction the light
	/// travels: with light going down (0, -1, 0), an upward normal gives a dot product of -1, so a
	/// segment from 100 units above is tested.
	/// </summary>
	public static void GetShadowIntensity(this Mesh aMesh, float[] aSourceArray, Transform aTransform, Vector3 aLightDirection) {
        int[] _Triangles = aMesh.triangles;
        Vector3[] _Vertexes = aMesh.vertices;
        Vector3[] _Normals = aMesh.normals;
        Color[] _Colors = aMesh.colors;

        int _LayerMask = int.MinValue;
		Vector3 _LightDirection = aLightDirection;

        Vector3 _Vertex, _Normal;

        Dictionary<Vector3, VertexIntensityHolder> _OldVertexIntensityHolders = new Dictionary<Vector3, VertexIntensityHolder>();
        VertexIntensityHolder _VertexIntensityHolder;

		int _VertexCount = aMesh.vertexCount;
        float _Intensity = 0;
        for (int i = 0; i < _VertexCount; i ++) {
            _Vertex = aTransform.TransformPoint(_Vertexes[i]);
            _Normal = aTransform.TransformDirection(_Normals[i]);
        	// Reset to fully lit for each vertex before the facing and occlusion tests.
        	_Intensity = 1;

            // Check if the vertex intensity has already been caluclated
        	if (_OldVertexIntensityHolders.ContainsKey(_Vertex) && Vector3.Angle(_Normal, _OldVertexIntensityHolders[_Vertex].normal) <= 0.1f) {
        		aSourceArray[i] = _OldVertexIntensityHolders[_Vertex].intensity;
        		continue;
        	}

	    	// A non-negative dot product means the normal faces along the light's travel, away
	    	// from the light, so the vertex is shadowed without casting.
	    	if (Vector3.Dot(_LightDirection, aTransform.TransformDirection(_Normals[i])) >= 0) {
	    		_Intensity = 0;
	    	}
	    	else if (Physics.Linecast(_Vertex - (_LightDirection * 100f), _Vertex - (_LightDirection * 0.001f), _LayerMask)) {
	    		_Intensity = 0;
        	}

	    	aSourceArray[i] = _Intensity;
        	_VertexIntensityHolder = new VertexIntensityHolder(_Normal, _Intensity);
        	_OldVertexIntensityHolders[_Vertex] = _VertexIntensityHolder;
        }
    }

    /// <summary>
    /// Pairs a cached intensity with the normal it was computed for, so only matching normals reuse
    /// it.
    /// </summary>
    private class VertexIntensityHolder {
    	public Vector3 normal;
    	public float intensity;

    	public VertexIntensityHolder(Vector3 aNormal, float anIntensity) {
    		normal = aNormal;
    		intensity = anIntensity;
    	}
    }

	#endregion

	#region Vertex colors

	/// <summary>
	/// Maps each triangle-referenced vertex to the neighbours its colour may be averaged with,
	/// including itself. For triangles (0,1,2) and (2,1,3), the first pass yields 0:[0,1,2],
	/// 1:[0,1,2,3], 2:[0,1,2,3], 3:[2,1,3].
	/// </summary>
	public static Dictionary<int, List<int>> BuildAdjacentVerticesTable(this Mesh aMesh) {
		Dictionary<int, List<int>> _LookUpTable = new Dictionary<int, List<int>>();

        int[] _Triangles = aMesh.triangles;
        Vector3[] _Vertexes = aMesh.vertices;
        Vector3[] _Normals = aMesh.normals;

		int _VertexCount = aMesh.vertexCount;
        int _TriangleCount = aMesh.triangles.Length / 3;

		// Build temporary look up table
        int _0, _1, _2;
        int[] _All;
        Dictionary<int, List<int>> _TemporaryLookUpTable = new Dictionary<int, List<int>>();
        for (int i = 0; i < _TriangleCount; i ++) {
            _0 = _Triangles[i * 3];
            _1 = _Triangles[i * 3 + 1];
            _2 = _Triangles[i * 3 + 2];
            _All = new int[3] { _0, _1, _2 };

            for (int j = 0; j < 3; j ++) {
                int _1stPoint = _All[j];

                if (_TemporaryLookUpTable.ContainsKey(_1stPoint)) {
                    for (int k = 0; k < 3; k ++) {
                        int _2ndPoint = _All[k];

                        if (_TemporaryLookUpTable[_1stPoint].Contains(_2ndPoint) == false) {
                            _TemporaryLookUpTable[_1stPoint].Add(_2ndPoint);
                        }
                    }
                }
                else {
                    // The first triangle seen for a corner copies all three indices, so each list
                    // contains its own vertex.
                    _TemporaryLookUpTable[_1stPoint] = new List<int>(_All);
                }
            }
        }

        // Find all points that have the same position and normal.
        Vector3 _Vertex, _Normal;
        // Groups indices by exact local position, so split copies of one corner share a list.
        Dictionary<Vector3, List<int>> _Points = new Dictionary<Vector3, List<int>>();
        for (int i = 0; i < _VertexCount; i ++) {
           	_Vertex = _Vertexes[i];
            if (_Points.ContainsKey(_Vertex)) {
            	_Points[_Vertex].Add(i);
            }
            else {
            	_Points[_Vertex] = new List<int>() { i };
            }
        }

        // Write adjacent points to the new look up table. Stop if the normals are different.
        List<int> _Keys = new List<int>(_TemporaryLookUpTable.Keys);
        int _Count = _Keys.Count;

        for (int i = 0; i < _Count; i ++) {
            int _1stPoint = _Keys[i];
           	_Vertex = _Vertexes[_1stPoint];
           	_Normal = _Normals[_1stPoint];

           	List<int> _PointsForVertex = _Points[_Vertex];
           	List<int> _AllAdabcentVerticesWhichCanBeBlurred = new List<int>();
           	for (int j = 0; j < _PointsForVertex.Count; j ++) {
           		int _Point = _PointsForVertex[j];

			   	foreach (int _2ndPoint in _TemporaryLookUpTable[_Point]) {
            		// The normal test looks only at the copy, not at _2ndPoint, so each copy's
            		// neighbour list is taken whole or not at all; the vertex itself always
            		// qualifies at angle 0.
            		if (_AllAdabcentVerticesWhichCanBeBlurred.Contains(_2ndPoint) == false && Vector3.Angle(_Normal, _Normals[_Point]) <= 0.1f) {
            			_AllAdabcentVerticesWhichCanBeBlurred.Add(_2ndPoint);
            		}
            	}
           	}
           	_LookUpTable[_1stPoint] = _AllAdabcentVerticesWhichCanBeBlurred;
        }

        return _LookUpTable;
	}

	/// <summary>
	/// Blurs in place in key order, so later vertices average colours already blurred earlier in
	/// the pass. anAmount 0 keeps the colour and 1 replaces it with the average. With red
	/// (1,0,0,1), a neighbour average of (0.5,0.5,0,1) and amount 0.5, the result is
	/// (0.75,0.25,0,1). Lists from BuildAdjacentVerticesTable always hold the vertex itself, so the
	/// divisor is never zero.
	/// </summary>
	public static void BlurVertexColors(this Mesh aMesh, Color[] aSourceColors, Dictionary<int, List<int>> aLookUpTable, float anAmount) {
		Color _Color;

		// Calculate and blur at the same time.
        List<int> _Keys = new List<int>(aLookUpTable.Keys);
        int _Count = _Keys.Count;
        int _AdjacentCount = 0;
        for (int i = 0; i < _Count; i ++) {
        	_Color = Color.clear;
        	_AdjacentCount = aLookUpTable[_Keys[i]].Count; 
            for (int j = 0; j < _AdjacentCount; j ++) {
                int _AdjacentPoint = aLookUpTable[_Keys[i]][j];
                _Color += aSourceColors[_AdjacentPoint];
            }
            _Color /= _AdjacentCount;
	        aSourceColors[_Keys[i]] = aSourceColors[_Keys[i]] + ((_Color - aSourceColors[_Keys[i]]) * anAmount);
        }
	}

	/// <summary>
	/// Blurs the mesh's own vertex colours.
	/// </summary>
	public static Color[] BlurVertexColorsOld(this Mesh aMesh) {
		return BlurVertexColorsOld(aMesh, aMesh.colors);
	}

    /// <summary>
    /// Builds the same adjacency inline but fully averages into a new array while reading the
    /// unchanged input, so order does not matter. Vertices outside every triangle stay Color.clear
    /// in the result, and empty input returns an empty array.
    /// </summary>
    public static Color[] BlurVertexColorsOld(this Mesh aMesh, Color[] aColors) {
        if (aColors.Length == 0) {
            Debug.Log("[MeshExtensions] BlurVertexColors(). This mesh doesn't have any vertex colors available.");
            return new Color[0];
        }

        Color[] _NewColors = new Color[aColors.Length];

        float _TimeStart = Time.realtimeSinceStartup;

        int[] _Triangles = aMesh.triangles;
        Vector3[] _Vertexes = aMesh.vertices;
        Vector3[] _Normals = aMesh.normals;

		int _VertexCount = aMesh.vertexCount;
        int _TriangleCount = aMesh.triangles.Length / 3;
        
		// Build temporary look up table
        int _0, _1, _2;
        int[] _All;
        Dictionary<int, List<int>> _TemporaryLookUpTable = new Dictionary<int, List<int>>();
        for (int i = 0; i < _TriangleCount; i ++) {
            _0 = _Triangles[i * 3];
            _1 = _Triangles[i * 3 + 1];
            _2 = _Triangles[i * 3 + 2];
            _All = new int[3] { _0, _1, _2 };

            foreach (int _1stPoint in _All) {
                if (_TemporaryLookUpTable.ContainsKey(_1stPoint)) {
                    foreach (int _2ndPoint in _All) {
                        if (_TemporaryLookUpTable[_1stPoint].Contains(_2ndPoint) == false) {
                            _TemporaryLookUpTable[_1stPoint].Add(_2ndPoint);
                        }
                    }
                }
                else {
                    _TemporaryLookUpTable[_1stPoint] = new List<int>(_All);
                }
            }
        }
        Debug.Log("Creation of look up table time: " + (Time.realtimeSinceStartup - _TimeStart) + "ms.");

        // Find all points that have the same position and normal.
        Vector3 _Vertex, _Normal;
        Dictionary<Vector3, List<int>> _Points = new Dictionary<Vector3, List<int>>();
        for (int i = 0; i < _VertexCount; i ++) {
           	_Vertex = _Vertexes[i];
            if (_Points.ContainsKey(_Vertex)) {
            	_Points[_Vertex].Add(i);
            }
            else {
            	_Points[_Vertex] = new List<int>() { i };
            }
        }

        // Write adjacent points to the new look up table. Stop if the normals are different.
        Color _Color;
        foreach (int _1stPoint in _TemporaryLookUpTable.Keys) {
           	_Vertex = _Vertexes[_1stPoint];
           	_Normal = _Normals[_1stPoint];

           	List<int> _PointsForVertex = _Points[_Vertex];
           	List<int> _AllAdabcentVerticesWhichCanBeBlurred = new List<int>();
           	foreach (int _Point in _PointsForVertex) {
			   	foreach (int _2ndPoint in _TemporaryLookUpTable[_Point]) {
            		if (_AllAdabcentVerticesWhichCanBeBlurred.Contains(_2ndPoint) == false && Vector3.Angle(_Normal, _Normals[_Point]) <= 0.1f) {
            			_AllAdabcentVerticesWhichCanBeBlurred.Add(_2ndPoint);
            		}
            	}
           	}

           	_Color = Color.clear;
            foreach (int _AdjacentPoint in _AllAdabcentVerticesWhichCanBeBlurred) {
                _Color += aColors[_AdjacentPoint];
            }
            _Color /= _AllAdabcentVerticesWhichCanBeBlurred.Count;

	        _NewColors[_1stPoint] = _Color;
        }

        float _Delta = Time.realtimeSinceStartup - _TimeStart;
        Debug.Log("BlurVertexColors() actualBlurring: " + _Delta + "ms.");

        return _NewColors;
    }

	#endregion

}
