/*
 * Builds one textured quad as CocosSharp geometry: four white vertices around the given rectangle,
 * joined into two triangles, with the whole texture stretched across them.
 */
using CocosSharp;
using Microsoft.Xna.Framework.Graphics;

namespace Obnelio.ToadsWorld.Helpers
{
    public class CCGeometryNodeRect : CCGeometryNode
    {
        #region Constructors

        public CCGeometryNodeRect(CCPoint pos, CCSize size, CCTexture2D texture) : base(256)
        {
            // Four vertices and six indices, drawn as a triangle list, give exactly two triangles.
            var geometryInstance = CreateGeometryInstance(4, 6, PrimitiveType.TriangleList);

            var vertices = geometryInstance.GeometryPacket.Vertices;

            // Vertex 0 is the top-left corner and gets texture V = 0, while the two lower vertices
            // get V = 1.
            vertices[0].Vertices.X = pos.X;
            vertices[0].Vertices.Y = pos.Y + size.Height;
            vertices[0].TexCoords.U = 0; vertices[0].TexCoords.V = 0;
            vertices[0].Colors = CCColor4B.White;

            vertices[1].Vertices.X = pos.X;
            // The bottom edge sits at pos.Y + 1, so the quad is one unit shorter than size.Height;
            // with pos.Y = 0 and Height = 32 it spans y 1 to 32.
            vertices[1].Vertices.Y = pos.Y + 1;
            vertices[1].TexCoords.U = 0; vertices[1].TexCoords.V = 1;
            vertices[1].Colors = CCColor4B.White;

            vertices[2].Vertices.X = pos.X + size.Width;
            vertices[2].Vertices.Y = pos.Y + 1;
            vertices[2].TexCoords.U = 1; vertices[2].TexCoords.V = 1;
            vertices[2].Colors = CCColor4B.White;

            vertices[3].Vertices.X = pos.X + size.Width;
            vertices[3].Vertices.Y = pos.Y + size.Height;
            vertices[3].TexCoords.U = 1; vertices[3].TexCoords.V = 0;
            vertices[3].Colors = CCColor4B.White;

            // Both triangles share the diagonal from vertex 0 to vertex 2.
            geometryInstance.GeometryPacket.Indicies = new int[] { 0, 1, 2, 0, 2, 3 };
            geometryInstance.GeometryPacket.Texture = texture;
        }

        #endregion
    }
}
