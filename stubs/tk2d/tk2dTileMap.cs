// Stand-in for 2D Toolkit's tk2dTileMap and tk2dSpriteAttachPoint, and the plug-in's tk2dRuntime
// namespaces (the plug-in is not available here). A tile map is a grid of tile ids, one grid a
// layer, set by the host; its bottom left corner is at the map's position.
using System;
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime.TileMap;

namespace tk2dRuntime.TileMap {
	// One layer: width * height tile ids, row by row from the bottom; -1 is an empty cell.
	[Serializable]
	public class Layer {
		public int[] tiles = new int[0];
	}
}

public class tk2dTileMap : MonoBehaviour {
	public int width, height;
	public Vector2 tileSize = new Vector2(1f, 1f);
	public Layer[] Layers = new Layer[0];

	// The id of the tile under a world position, -1 outside the map or on an empty cell.
	public int GetTileIdAtPosition(Vector3 position, int layer) {
		Vector3 p = position - transform.position;
		int x = (int)Math.Floor(p.x / tileSize.x), y = (int)Math.Floor(p.y / tileSize.y);
		if (layer < 0 || layer >= Layers.Length || x < 0 || y < 0 || x >= width || y >= height) return -1;
		int i = y * width + x;
		return i < Layers[layer].tiles.Length ? Layers[layer].tiles[i] : -1;
	}
}

// Points on a sprite (muzzle, hand) where other objects are attached.
public class tk2dSpriteAttachPoint : MonoBehaviour {
	public List<Transform> attachPoints = new List<Transform>();
}
