/*
 * Serializable container of GameObject references for the camera, board containers and prefabs,
 * filled through the Inspector. The constructor, lastResort and the finalizer all have empty
 * bodies.
 */
using System;
using UnityEngine;


	/// <summary>
	///    Collects all Gameobjects
	/// </summary>
	[Serializable]
	public class GameObjects {
		
		/// <summary>
		/// Nothing in this class sets or reads these fields; they only carry serialized references.
		/// </summary>
		public GameObject 		_goMainCamera;

		//main board
		public GameObject 		_goGameBoard;
		public GameObject 		_goGameStaticContainer;
		public GameObject 		_goGameWorldDynamic;
		
		//game objects (jewels) holder
		public GameObject 		_goGameObjContainer;
		public GameObject 		_goTileObjContainer;
		public GameObject 		_goGameObjExplosionContainer;
		public GameObject 		_goUniversalContainer;
		public GameObject 		_goFireballContainer;
		public GameObject 		_goMessageContainer;
		public GameObject 		_goReshuffleContainer;
		public GameObject 		_goSceneController;		
		//prefabs
		public GameObject 		_goPrefGameObj;
		public GameObject 		_goPrefGameExplosion;
		public GameObject 		_goPrefTileObj;
		public GameObject 		_goPrefSwapEffect;
		public GameObject 		_goPrefEscapeGenerator;
		public GameObject 		_goPrefDownfallArrow;
		
		public GameObjects () {

		}
		
		public void lastResort() 
		{
		}

		~GameObjects() {
		}
	}
