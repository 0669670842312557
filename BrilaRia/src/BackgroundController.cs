using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// moves the square downwards so it looks like it is going down.
/// </summary>
public class BackgroundController : MonoBehaviour
{
    //List of squares
    public List<Transform> RoadPieces;

    private void Update()
    {
        //we dont want to move powerups or cars, we want to move our square downwards, so the square looks like its coming down.
        foreach (Transform piece in RoadPieces)
        {
            // Moves 0.05 local units per frame without deltaTime, so the scroll speed follows the
            // frame rate.
            piece.localPosition = new Vector3(piece.localPosition.x - 0.05f, piece.localPosition.y, piece.localPosition.z);

            //Here we change where the image is going to be, if we pass a certain point, we reset it.
            //We want to generate roadpieces over again on our x axis
            if (piece.localPosition.x < -533.00f)
            {
                // Past -533 a piece jumps forward 72 units, i.e. three pieces of length 24, so the
                // set is laid out as three pieces 24 apart.
                piece.localPosition = new Vector3(piece.localPosition.x + (3 * 24), piece.localPosition.y, piece.localPosition.z);
            }
        }
    }
}
