// Stand-in for Space Graphics Toolkit's SGT_SurfaceTexture: the texture set of a planet or star surface; holds the texture it is given.
using UnityEngine;

public class SGT_SurfaceTexture
{
    public Texture Texture { get; private set; }

    public void SetTexture(Texture texture)
    {
        Texture = texture;
    }
}
