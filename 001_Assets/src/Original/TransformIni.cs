/*
 * Pairs a Transform with one saved vector to restore later.
 */
using UnityEngine;

internal class TransformIni {

	public Transform obj;
	public Vector3 iniVect;

	public TransformIni(Transform _obj, Vector3 _iniVect){
		obj = _obj;
		iniVect = _iniVect;
	}
}
