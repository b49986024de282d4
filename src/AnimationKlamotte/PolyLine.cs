using UnityEngine;
using System;
using System.Collections.Generic;

namespace AnimationKlamotte
{
	
	/// <summary>
	/// A series of points as float arrays, representing points in space of an arbitrary number of dimensions.
	/// </summary>
	public class PolyLine {

		private List<float[]> _coords;
		
		/// <summary>
		/// Set by the float[][] constructor, or by the first point AddCoord adds to an empty line.
		/// AddCoord checks every point after the first against it.
		/// </summary>
		private int _dimensions;
		
		/// <summary>
		/// The coordinate at an index.
		/// </summary>
		/// <value>The coordinate.</value>
		public float[] this[int index] {
			// Returns the stored array, so writes through it change the line.
			get { return _coords[index]; }
			set { _coords[index] = value; }
		}

		/// <summary>
		/// Number of points in the line.
		/// </summary>
		/// <value>The length.</value>
		public int Length {
			get { return _coords.Count; }
		}
		
		/// <summary>
		/// The number of dimensions for each point.
		/// </summary>
		/// <value>The dimensions.</value>
		public int dimensions { get { return _dimensions; } }
		
		/// <summary>
		/// A PolyLine, a series of points in 2 or more dimensions, representing animation output.
		/// </summary>
		public PolyLine() {
			_coords = new List<float[]>();
		}
		
		/// <summary>
		/// Copy an existing multidimensional array into a PolyLine
		/// </summary>
		public PolyLine(float[][] inCoords) {
			if (inCoords.Length == 0) { _coords = new List<float[]>() ; return; }
			_dimensions = inCoords[0].Length;
			for (int i = 1; i < inCoords.Length; i++) {
				if (inCoords[i].Length != _dimensions)
					throw new ArgumentException ("Failed creating PolyLine, input coordinates vary in dimensions");
			}
			// Copies the array's references. The coordinate arrays themselves are shared.
			_coords = new List<float[]>(inCoords);
		}
		
		/// <summary>
		/// Adds a coordinate point to the PolyLine.
		/// </summary>
		/// <param name="inCoord">Coordinate of same size as other coords</param>
		public void AddCoord(float[] inCoord) {
			if (_coords.Count == 0) _dimensions = inCoord.Length;
			if (inCoord.Length == _dimensions)
				_coords.Add(inCoord);
			else
				throw new ArgumentException ("PolyLine AddCoord received a coordinate with the wrong number of dimensions");
		}
		
		/// <summary>
		/// Resets the PolyLine with new values
		/// </summary>
		/// <param name="inCoords">new set of coordinates</param>
		public void SetCoords(float[][] inCoords) {
			_coords.Clear();
			// References are copied from inCoords. The list itself is reused.
			_coords.AddRange(inCoords);
		}
		
		/// <summary>
		/// Resets the poly line with new values
		/// </summary>
		/// <param name="inCoords">new set of coordinates</param>
		public void SetCoords(List<float[]> inCoords) {
			// Takes the caller's list itself, so later changes to that list show up here.
			_coords = inCoords;
		}
	}
}
