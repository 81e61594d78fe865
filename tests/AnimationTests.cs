/*
 * Checks that ModelAnimator's polygon centroid tracks each new bone pose, and that an
 * AnimationEventHandler hands on its sender and arguments unchanged.
 */
using System;
using System.Linq;
using Elleza.Xna.Animation;
using Elleza.Xna.Animation.LED;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

public class AnimationTests
{
    private static Matrix MoveAlongZ(float z)
    {
        return new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1, M43 = z };
    }

    [Fact]
    public void AveragePointFollowsEachPose()
    {
        // Every vertex has two of its four equal weights on bone 1; polygon 1 is the triangle.
        var vertices = new VertexBuffer();
        // Vertex 0 at (9, 9, 9) is used only by polygon 0, so it would pull the centroid off if
        // polygon 1 were not read from indices 3 to 5.
        vertices.SetData(new[] { new Vector3(9, 9, 9), new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(0, 3, 0) }
            .Select(p => new VertexPositionNormalTextureWeight(p, new Vector3(), new Vector2(), new byte[] { 1, 1, 0, 0 }, null)).ToArray());
        var indices = new IndexBuffer();
        indices.SetData(new short[] { 0, 0, 0, 1, 2, 3 });
        var model = new Model();
        model.Meshes.Add(new ModelMesh { VertexBuffer = vertices, IndexBuffer = indices });
        var animator = new ModelAnimator(model);
        CollisionInfo polygon = animator.getCollisionInfo(0, 1);

        // Centroid of (0, 0, 0), (3, 0, 0) and (0, 3, 0) with no pose set: (3/3, 3/3, 0).
        Assert.Equal(new Vector3(1, 1, 0), polygon.getAveragePoint());
        animator.setBoneTransforms(new[] { MoveAlongZ(0), MoveAlongZ(4) });
        Assert.Equal(new Vector3(1, 1, 2), polygon.getAveragePoint());
        // A second pose checks that setBoneTransforms drops the positions computed for the first:
        // half of the 8 along z gives 4.
        animator.setBoneTransforms(new[] { MoveAlongZ(0), MoveAlongZ(8) });
        Assert.Equal(new Vector3(1, 1, 4), polygon.getAveragePoint());
    }

    [Fact]
    public void AnimationEventHandlerGetsSenderAndArguments()
    {
        object sender = new object(), gotSender = null;
        EventArgs args = new EventArgs(), gotArgs = null;
        AnimationEventHandler handler = (s, e) => { gotSender = s; gotArgs = e; };

        handler(sender, args);

        Assert.Same(sender, gotSender);
        Assert.Same(args, gotArgs);
    }
}
