/*
 * Draws a textured rectangle between two corner points as two indexed triangles, reusing one
 * vertex array. The constructor fixes texture coordinates and indices once; Draw only rewrites X
 * and Y of the four vertices, leaving Z at 0, and then hands the arrays straight to the device.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace AvatarKarateGame
{
    public class QuadRenderer
    {
        private GraphicsDevice graphicsDevice;
        private VertexDeclaration vertexDeclaration;
        private VertexPositionTexture[] vertexPositionTexture;
        private short[] indexBuffer;

        public QuadRenderer(ref GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
            this.vertexDeclaration = new VertexDeclaration(this.graphicsDevice, VertexPositionTexture.VertexElements);
            // Vertex 0 at (end.X, start.Y) gets UV (1,1) and vertex 2 at (start.X, end.Y) gets UV
            // (0,0), so start (-1,-1) to end (1,1) puts UV (0,0) at (-1,1).
            this.vertexPositionTexture = new VertexPositionTexture[] { new VertexPositionTexture(new Vector3(0, 0, 0), new Vector2(1, 1)),
																	   new VertexPositionTexture(new Vector3(0, 0, 0), new Vector2(0, 1)),
																	   new VertexPositionTexture(new Vector3(0, 0, 0), new Vector2(0, 0)),
																	   new VertexPositionTexture(new Vector3(0, 0, 0), new Vector2(1, 0)),

					};

            // Triangles 0-1-2 and 2-3-0 share the diagonal from vertex 0 to vertex 2.
            this.indexBuffer = new short[] { 0, 1, 2, 2, 3, 0 };
        }

        public void Draw(Vector2 vectorStart, Vector2 vectorEnd)
        {
            // Set on every call because the device state is shared with other drawing.
            this.graphicsDevice.VertexDeclaration = this.vertexDeclaration;
            this.vertexPositionTexture[0].Position.X = vectorEnd.X;
            this.vertexPositionTexture[0].Position.Y = vectorStart.Y;

            this.vertexPositionTexture[1].Position.X = vectorStart.X;
            this.vertexPositionTexture[1].Position.Y = vectorStart.Y;

            this.vertexPositionTexture[2].Position.X = vectorStart.X;
            this.vertexPositionTexture[2].Position.Y = vectorEnd.Y;

            this.vertexPositionTexture[3].Position.X = vectorEnd.X;
            this.vertexPositionTexture[3].Position.Y = vectorEnd.Y;
            // Reads 4 vertices from offset 0 and 2 triangles, six indices, from index 0.
            this.graphicsDevice.DrawUserIndexedPrimitives<VertexPositionTexture>(PrimitiveType.TriangleList,
																									   this.vertexPositionTexture,
																									   0, 4,
																									   indexBuffer, 0,	2);
        }
    }
}
