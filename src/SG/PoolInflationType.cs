/*
 * Names the two ways a GameObject pool may grow when it runs dry, with their numeric values fixed
 * explicitly.
 */
using UnityEngine;

namespace SG
{
	/**
	 * Enumerates the inflation types that a GameObject Pool can adopt:
	 * 
	 * DOUBLE: The pool will double in size if the pool is under-capacity(dry)
	 * INCREMENT: The pool will increase by a set count when under capacity.
	 * */
	public enum PoolInflationType
	{
		INCREMENT = 0,
		DOUBLE = 1,
	}
}
