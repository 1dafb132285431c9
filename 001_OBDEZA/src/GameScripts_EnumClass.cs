/*
 * Holds integer constant sets and a square-grid rotation helper. Direction and ChangePuzzleGemType
 * use powers of two, so their values can be combined with | and tested with &. GridRotationCal
 * precomputes, for one grid width, where each cell index lands after 90, 180 and 270 degree turns.
 * Rotate then maps an array of cell indices through those tables.
 */
using UnityEngine;

public class Direction {
	public const int left = 2;
	public const int right = 4;
	public const int top = 8;
	public const int bottom = 16;

	/// <summary>
	/// up and down reuse the bits of top and bottom, so a mask cannot tell these pairs apart.
	/// </summary>
	public const int up = 8;
	public const int down = 16;

	//3D direction
	public const int front = 32;
	public const int back = 64;
}




public class ChangePuzzleGemType {
	public const int changeElementActiveSkill = 4;	
	public const int eraseElementActiveSkill = 8;	
	public const int changeElementBossSkill = 16;	
	public const int init = 32;
	public const int normalEatGem = 64;
	public const int tutorial = 128;
	public const int unHideGem = 256;
	public const int hideGem = 512;
	public const int changeElementPassiveSkill = 1024;

	/// <summary>
	/// Combines five flags into one mask: 4 | 16 | 32 | 512 | 256 = 820.
	/// </summary>
	public const int maskForNotRemoveBomb = changeElementActiveSkill | changeElementBossSkill | init | hideGem | unHideGem; 
}

public class GridRotationCal {
	int[] rotated90Array;
	int[] rotated180Array;
	int[] rotated270Array;

	int arrayWidth;

	/// <summary>
	/// Each constructor call overwrites this, so it refers to the most recently built calculator,
	/// whatever its width.
	/// </summary>
	public static GridRotationCal lastInstance;
	public GridRotationCal( int arrayWidth ){
		lastInstance = this;
		this.arrayWidth = arrayWidth;
		// Rotating the identity array n → n three times yields the lookup tables that map a cell
		// index to its rotated position.
		int[] standardArray = new int[arrayWidth * arrayWidth];

		for ( int n=0; n<standardArray.Length; n++ ){
			standardArray[n] = n;
		}
		rotated90Array = Rotate90( standardArray );
		rotated180Array = Rotate90( rotated90Array );
		rotated270Array = Rotate90( rotated180Array );
	}

	/// <summary>
	/// Quarter 1 uses the 270 table and quarter 3 uses the 90 table. Values outside 1–3, including
	/// negative ones, return the same input array rather than a new one.
	/// </summary>
	public int[] Rotate ( int[] partialArrayToBeRotate, int numOfQuarter ){
		switch ( numOfQuarter ){
		case 0:
			return partialArrayToBeRotate;
		case 1:
			return RotateTo270( partialArrayToBeRotate );
		case 2:
			return RotateTo180( partialArrayToBeRotate );
		case 3:
			return RotateTo90( partialArrayToBeRotate );
		default:
			return partialArrayToBeRotate;
		}
	}

	/// <summary>
	/// Each input entry must be a cell index below arrayWidth squared, but the input can have any
	/// length; output[n] is table[input[n]].
	/// </summary>
	public int[] RotateTo90( int[] partialArrayToBeRotate ){
		int[] rotatedArray = new int[ partialArrayToBeRotate.Length ];
		for ( int n=0; n<rotatedArray.Length; n++ ){
			rotatedArray[n] = rotated90Array[ partialArrayToBeRotate[n] ];
		}
		return rotatedArray;
	}

	public int[] RotateTo180( int[] partialArrayToBeRotate ){
		int[] rotatedArray = new int[ partialArrayToBeRotate.Length ];
		for ( int n=0; n<rotatedArray.Length; n++ ){
			rotatedArray[n] = rotated180Array[ partialArrayToBeRotate[n] ];
		}
		return rotatedArray;
	}

	public int[] RotateTo270( int[] partialArrayToBeRotate ){
		int[] rotatedArray = new int[ partialArrayToBeRotate.Length ];
		for ( int n=0; n<rotatedArray.Length; n++ ){
			rotatedArray[n] = rotated270Array[ partialArrayToBeRotate[n] ];
		}
		return rotatedArray;
	}

	/// <summary>
	/// Trace for width 2: the identity [0,1,2,3] transposes to [0,2,1,3] and then becomes
	/// [2,0,3,1], which is the 90 table.
	/// </summary>
	private int[] Rotate90( int[] arrayToBeRotate ){
		int[] transposeArray = Transpose( arrayToBeRotate );
		int[] rotatedArray = new int[ transposeArray.Length ];
		for ( int n=0; n<arrayWidth; n++ ){
			for ( int m=0; m<arrayWidth; m++ ){
				rotatedArray[n+m*arrayWidth] = transposeArray[arrayWidth-n-1+m*arrayWidth];
			}
		}
		return rotatedArray;
	}

	/// <summary>
	/// The result position n * width + m takes the source cell n + m * width, which swaps rows and
	/// columns.
	/// </summary>
	private int[] Transpose( int[] arrayToBeTranspose ){
		int[] resultArray = new int[ arrayWidth * arrayWidth ];
		int n2 = 0;
		for ( int n=0; n<arrayWidth; n++ ){
			for ( int m=0; m<arrayWidth; m++ ){
				resultArray[n2] = arrayToBeTranspose[n+m*arrayWidth];
				n2++;
			}
		}
		return resultArray;
	}
}
