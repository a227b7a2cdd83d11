/*
 * Contract for starting and closing a level and reporting players' center.
 */
using UnityEngine;

public interface IMapController {
	void StartLevel();
	void CloseLevel();
    Vector2 GetPlayersCenterRelativePosition();
}
