/*
 * Draws a textured box, or just its front face, with BasicEffect. Geometry is rebuilt on every
 * DrawShape call from Size and Position, so changes to those fields appear on the next draw.
 * World, View and Projection go to the effect as they stand at that moment. The texture, effect
 * and vertex declaration are made once at construction, while the vertex buffer is replaced on
 * each draw.
 */
namespace AvatarKarateGame
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    class Shape
    {
        GraphicsDevice graphicsDevice;
        TextureManager textureManager;
        Camera camera;

        /// <summary>
        /// Half-extent per axis: each corner is Position plus or minus Size, so the default
        /// (50,50,50) gives a box 100 units on a side centred on Position.
        /// </summary>
        public Vector3 Size;
        public Vector3 Position;

        public Matrix View;
        public Matrix Projection;
        public Matrix World;

        VertexPositionNormalTexture[] shapeVertices;
        /// <summary>
        /// Triangle count of the last shape built, passed to DrawPrimitives; the vertex count is
        /// three times this.
        /// </summary>
        int shapeTriangles;
        /// <summary>
        /// Owned here: disposed and recreated on every draw.
        /// </summary>
        VertexBuffer shapeBuffer;
        VertexDeclaration shapeDeclaration;

        Texture2D texture;

        BasicEffect basicEffect;

        /// <summary>
        /// Only this constructor sets World to identity and copies View and Projection from the
        /// camera. Being Matrix values, they are snapshots and do not follow later camera changes.
        /// </summary>
        public Shape(ref GraphicsDevice graphicsDevice, ref Camera camera, ref TextureManager textureManager)
        {
            this.graphicsDevice = graphicsDevice;
            this.textureManager = textureManager;
            this.camera = camera;

            Size = new Vector3(50, 50, 50);
            Position = new Vector3(0, 0, 0);

            World = Matrix.Identity;

            View = camera.View;
            Projection = camera.Projection;

            initialize();
        }

        /// <summary>
        /// World, View and Projection are not assigned here, so the caller sets them before
        /// drawing.
        /// </summary>
        public Shape(ref GraphicsDevice graphicsDevice, ref Camera camera, ref TextureManager textureManager, Vector3 size, Vector3 position)
        {
            this.graphicsDevice = graphicsDevice;
            this.textureManager = textureManager;
            this.camera = camera;

            Size = size;
            Position = position;

            initialize();
        }

        private void initialize()
        {
            // The texture is looked up by name once, and the returned index selects it from the
            // manager's texture2D array.
            texture = textureManager.texture2D[textureManager.GetTextureNumber("Pointlight")];

            // Built with no effect pool, so its parameters are not shared with other effects.
            basicEffect = new BasicEffect(graphicsDevice, null);

            // Matches the vertex type both builders use and is reused on every draw.
            shapeDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionNormalTexture.VertexElements);
        }

        private void BuildCubeShape()
        {
            // Six faces of two triangles each, so 12 triangles and 36 vertices, six per face in
            // the order front, back, top, bottom, left, right.
            shapeTriangles = 12;
            shapeVertices = new VertexPositionNormalTexture[shapeTriangles * 3];

            /////////////////////////////
            //cube corners
            Vector3 topLeftFront = Position + new Vector3(-1, 1, -1) * Size;
            // In the names, left/right is the x sign, top/bottom the y sign, and front (−1) / back
            // (+1) the z sign.
            Vector3 bottomLeftFront = Position + new Vector3(-1, -1, -1) * Size;
            Vector3 topRightFront = Position + new Vector3(1, 1, -1) * Size;
            Vector3 bottomRightFront = Position + new Vector3(1, -1, -1) * Size;
            Vector3 topLeftBack = Position + new Vector3(-1, 1, 1) * Size;
            Vector3 topRightBack = Position + new Vector3(1, 1, 1) * Size;
            Vector3 bottomLeftBack = Position + new Vector3(-1, -1, 1) * Size;
            Vector3 bottomRightBack = Position + new Vector3(1, -1, 1) * Size;

            /////////////////////////////
            //normals
            Vector3 Backnormal = new Vector3(0, 0, 1) * Size;
            // The componentwise multiply keeps only the non-zero axis, so each normal still points
            // along its face's outward axis.
            Vector3 Frontnormal = new Vector3(0, 0, -1) * Size;
            Vector3 TopNormal = new Vector3(0, 1, 0) * Size;
            Vector3 BottomNormal = new Vector3(0, -1, 0) * Size;
            Vector3 LeftNormal = new Vector3(-1, 0, 0) * Size;
            Vector3 RightNormal = new Vector3(1, 0, 0) * Size;

            /////////////////////////////
            //texCoord
            Vector2 uv0 = new Vector2(0, 0);
            // Each face gives one of these four corners to each of its corners, so the whole
            // texture covers every face once.
            Vector2 uv1 = new Vector2(0, 1);
            Vector2 uv2 = new Vector2(1, 0);
            Vector2 uv3 = new Vector2(1, 1);

            /////////////////////////////
            //vertexShapeData

            //Front
            shapeVertices[0] = new VertexPositionNormalTexture(topLeftFront, Frontnormal, uv0);
            // Two triangles split the face along its bottom-left to top-right diagonal, so those
            // two corners each appear twice.
            shapeVertices[1] = new VertexPositionNormalTexture(bottomLeftFront, Frontnormal, uv2);
            shapeVertices[2] = new VertexPositionNormalTexture(topRightFront, Frontnormal, uv1);
            shapeVertices[3] = new VertexPositionNormalTexture(bottomLeftFront, Frontnormal, uv2);
            shapeVertices[4] = new VertexPositionNormalTexture(bottomRightFront, Frontnormal, uv3);
            shapeVertices[5] = new VertexPositionNormalTexture(topRightFront, Frontnormal, uv1);

            //Back
            shapeVertices[6] = new VertexPositionNormalTexture(topLeftBack, Backnormal, uv1);
            // Left and right texture coordinates are swapped relative to the front, so the image
            // is not mirrored when the back is seen from behind.
            shapeVertices[7] = new VertexPositionNormalTexture(topRightBack, Backnormal, uv0);
            shapeVertices[8] = new VertexPositionNormalTexture(bottomLeftBack, Backnormal, uv3);
            shapeVertices[9] = new VertexPositionNormalTexture(bottomLeftBack, Backnormal, uv3);
            shapeVertices[10] = new VertexPositionNormalTexture(topRightBack, Backnormal, uv0);
            shapeVertices[11] = new VertexPositionNormalTexture(bottomRightBack, Backnormal, uv2);

            //Top
            shapeVertices[12] = new VertexPositionNormalTexture(topLeftFront, TopNormal, uv2);
            shapeVertices[13] = new VertexPositionNormalTexture(topRightBack, TopNormal, uv1);
            shapeVertices[14] = new VertexPositionNormalTexture(topLeftBack, TopNormal, uv0);
            shapeVertices[15] = new VertexPositionNormalTexture(topLeftFront, TopNormal, uv2);
            shapeVertices[16] = new VertexPositionNormalTexture(topRightFront, TopNormal, uv3);
            shapeVertices[17] = new VertexPositionNormalTexture(topRightBack, TopNormal, uv1);

            //Bottom
            shapeVertices[18] = new VertexPositionNormalTexture(bottomLeftFront, BottomNormal, uv0);
            shapeVertices[19] = new VertexPositionNormalTexture(bottomLeftBack, BottomNormal, uv2);
            shapeVertices[20] = new VertexPositionNormalTexture(bottomRightBack, BottomNormal, uv3);
            shapeVertices[21] = new VertexPositionNormalTexture(bottomLeftFront, BottomNormal, uv0);
            shapeVertices[22] = new VertexPositionNormalTexture(bottomRightBack, BottomNormal, uv3);
            shapeVertices[23] = new VertexPositionNormalTexture(bottomRightFront, BottomNormal, uv1);

            //Left
            shapeVertices[24] = new VertexPositionNormalTexture(topLeftFront, LeftNormal, uv1);
            shapeVertices[25] = new VertexPositionNormalTexture(bottomLeftBack, LeftNormal, uv2);
            shapeVertices[26] = new VertexPositionNormalTexture(bottomLeftFront, LeftNormal, uv3);
            shapeVertices[27] = new VertexPositionNormalTexture(topLeftBack, LeftNormal, uv0);
            shapeVertices[28] = new VertexPositionNormalTexture(bottomLeftBack, LeftNormal, uv2);
            shapeVertices[29] = new VertexPositionNormalTexture(topLeftFront, LeftNormal, uv1);

            //Right
            shapeVertices[30] = new VertexPositionNormalTexture(topRightFront, RightNormal, uv0);
            shapeVertices[31] = new VertexPositionNormalTexture(bottomRightFront, RightNormal, uv2);
            shapeVertices[32] = new VertexPositionNormalTexture(bottomRightBack, RightNormal, uv3);
            shapeVertices[33] = new VertexPositionNormalTexture(topRightBack, RightNormal, uv1);
            shapeVertices[34] = new VertexPositionNormalTexture(topRightFront, RightNormal, uv0);
            shapeVertices[35] = new VertexPositionNormalTexture(bottomRightBack, RightNormal, uv3);
        }

        /// <summary>
        /// Builds only the front face, with the same corners and texture layout as the cube's
        /// front.
        /// </summary>
        private void BuildQuadShape()
        {
            shapeTriangles = 2;
            // 2 * 3 = 6 vertices: two triangles covering only the cube's front face, at z =
            // Position.Z - Size.Z.
            shapeVertices = new VertexPositionNormalTexture[shapeTriangles * 3];

            /////////////////////////////
            //cube corners
            Vector3 topLeftFront = Position + new Vector3(-1, 1, -1) * Size;
            Vector3 bottomLeftFront = Position + new Vector3(-1, -1, -1) * Size;
            Vector3 topRightFront = Position + new Vector3(1, 1, -1) * Size;
            Vector3 bottomRightFront = Position + new Vector3(1, -1, -1) * Size;

            /////////////////////////////
            //normals
            Vector3 Frontnormal = new Vector3(0, 0, -1) * Size;

            /////////////////////////////
            //texCoord
            Vector2 uv0 = new Vector2(0, 0);
            Vector2 uv1 = new Vector2(0, 1);
            Vector2 uv2 = new Vector2(1, 0);
            Vector2 uv3 = new Vector2(1, 1);

            /////////////////////////////
            //vertexShapeData

            //Front
            shapeVertices[0] = new VertexPositionNormalTexture(topLeftFront, Frontnormal, uv0);
            shapeVertices[1] = new VertexPositionNormalTexture(bottomLeftFront, Frontnormal, uv2);
            shapeVertices[2] = new VertexPositionNormalTexture(topRightFront, Frontnormal, uv1);
            shapeVertices[3] = new VertexPositionNormalTexture(bottomLeftFront, Frontnormal, uv2);
            shapeVertices[4] = new VertexPositionNormalTexture(bottomRightFront, Frontnormal, uv3);
            shapeVertices[5] = new VertexPositionNormalTexture(topRightFront, Frontnormal, uv1);
        }


        /// <summary>
        /// Rebuilds the chosen shape, sets sampler, lighting and matrices, then uploads and draws.
        /// For a ShapeEnum other than Cube or Quad, neither builder runs, so the vertices and
        /// triangle count from the previous call are drawn. One of the two must have been drawn
        /// first.
        /// </summary>
        public void DrawShape(GameTime gameTime, ShapeEnum shapeEnum)
        {
            switch (shapeEnum)
            {
                case ShapeEnum.Cube:
                    BuildCubeShape();
                    break;

                case ShapeEnum.Quad:
                    BuildQuadShape();
                    break;
            }

            // Clamp stops filtering at the 0 and 1 texture edges from blending in the opposite
            // edge.
            graphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Clamp;
            graphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Clamp;

            basicEffect.EnableDefaultLighting();
            basicEffect.PreferPerPixelLighting = true;

            // Set before Begin, so the pass starts with these values.
            basicEffect.World = World;
            basicEffect.View = View;
            basicEffect.Projection = Projection;

            basicEffect.TextureEnabled = true;
            basicEffect.Texture = texture;

            // Begin and End must nest: effect, then pass, then the draw, closing the pass before
            // the effect.
            basicEffect.Begin();
            basicEffect.CurrentTechnique.Passes[0].Begin();

            // A new buffer is made on each call, sized for whichever shape was just built, and the
            // previous one is released. The stride given to SetSource must match SizeInBytes.
            if (shapeBuffer != null)
                shapeBuffer.Dispose();
            // Sized as vertex size times vertex count: 36 vertices for the cube, 6 for the quad.
            shapeBuffer = new VertexBuffer(graphicsDevice, VertexPositionNormalTexture.SizeInBytes * shapeVertices.Length, BufferUsage.WriteOnly);
            shapeBuffer.SetData<VertexPositionNormalTexture>(shapeVertices);
            graphicsDevice.Vertices[0].SetSource(shapeBuffer, 0, VertexPositionNormalTexture.SizeInBytes);
            graphicsDevice.VertexDeclaration = shapeDeclaration;
            // Draws shapeTriangles triangles from vertex 0: 12 for the cube, 2 for the quad.
            graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, shapeTriangles);

            basicEffect.CurrentTechnique.Passes[0].End();
            basicEffect.End();
        }
    }
}
