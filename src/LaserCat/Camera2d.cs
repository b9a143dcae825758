/*
 * Stores a 2D camera's position, zoom and rotation, and builds from them a view matrix for
 * SpriteBatch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaserCat
{
  public class Camera2d
  {
    protected float _zoom; //camera zoom
    public Matrix _transform; //CameraMatrix
    public Vector2 _pos;

    protected float _rotation;

    public Camera2d()
    {
      _zoom = 1.0f;
      _rotation = 0.0f;
      _pos = Vector2.Zero;
    }

    //Zoom
    public float Zoom
    {
      get { return _zoom; }
      set
      {
        _zoom = value;
        // Zoom is clamped to a minimum of 0.1, so zero or negative values become 0.1.
        if (_zoom < 0.1f)
          _zoom = 0.1f;
      }
    }

    //Camera rotation
    public float Rotation
    {
      get { return _rotation; }
      set {
        _rotation = value;
      }
    }

    //Auxiliary function to move the camera
    public void Move(Vector2 amount)
    {
      _pos += amount;
    }

    public Vector2 Pos
    {
      get { return _pos; }
      set {
        _pos = value;
      }
    }

    //Get CameraMatrix Xna translation matrix
    public Matrix get_transformation(GraphicsDevice graphicsDevice)
    {
      // Translates the world by -_pos, rotates and scales about that point, then moves the result
      // to the viewport centre. With an 800x480 viewport and _pos at (100,50), world point
      // (100,50) maps to screen (400,240). The result is also cached in _transform.
      _transform = Matrix.CreateTranslation(new Vector3(-_pos.X, -_pos.Y, 0)) *
        Matrix.CreateRotationZ(Rotation) *
        Matrix.CreateScale(new Vector3(Zoom, Zoom, 1)) *
        Matrix.CreateTranslation(new Vector3(graphicsDevice.Viewport.Width * 0.5f, graphicsDevice.Viewport.Height * 0.5f, 0));
      return _transform;
    }

  }
}
