using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elleza.Xna.Animation.LED
{
	/// <summary>
	/// Аниматор модели: хранит позу костей и вычисляет по ней полигоны столкновения
	/// </summary>
	public class ModelAnimator
	{
		private Model m_model;

		private Matrix[] m_boneTransforms;

		/// <summary>
		/// Конструктор: кладёт в Tag каждого меша его индексы и вершины
		/// </summary>
		public ModelAnimator(Model model)
		{
			m_model = model;

			foreach (ModelMesh mesh in model.Meshes)
			{
				var indices = new short[mesh.IndexBuffer.SizeInBytes / sizeof(short)];
				mesh.IndexBuffer.GetData(indices);

				var vertices = new VertexPositionNormalTextureWeight[mesh.VertexBuffer.SizeInBytes / VertexPositionNormalTextureWeight.SizeInBytes];
				mesh.VertexBuffer.GetData(vertices);

				mesh.Tag = new CollisionData(indices, vertices);
			}
		}

		/// <summary>
		/// Установить позу костей, вершины будут вычислены заново
		/// </summary>
		public void setBoneTransforms(Matrix[] boneTransforms)
		{
			m_boneTransforms = boneTransforms;

			foreach (ModelMesh mesh in m_model.Meshes)
			{
				var cData = (CollisionData)mesh.Tag;
				Array.Clear(cData.m_isSet, 0, cData.m_isSet.Length);
			}
		}

		/// <summary>
		/// Получить полигон столкновения меша
		/// </summary>
		public CollisionInfo getCollisionInfo(int nMeshIndex, int nPolygonIndex)
		{
			ModelMesh mesh = m_model.Meshes[nMeshIndex];
			short[] indices = ((CollisionData)mesh.Tag).m_IndexBuffer;

			return new CollisionInfo(this, mesh, nMeshIndex, indices[nPolygonIndex * 3], indices[nPolygonIndex * 3 + 1], indices[nPolygonIndex * 3 + 2]);
		}

		/// <summary>
		/// Вычислить ещё не установленные вершины полигона в текущей позе
		/// </summary>
		public unsafe void createCollisionPolygon(ref CollisionInfo info)
		{
			var cData = (CollisionData)info.mesh.Tag;

			foreach (int nIndex in new[] { info.vertexIndex0, info.vertexIndex1, info.vertexIndex2 })
			{
				if (cData.isSetPos(nIndex))
					continue;

				VertexPositionNormalTextureWeight vertex = cData.m_VertexBufferSrc[nIndex];
				Vector3 position = vertex.Position;

				if (m_boneTransforms != null)
				{
					byte[] weights = { vertex.Weight.R, vertex.Weight.G, vertex.Weight.B, vertex.Weight.A };
					float fWeightSum = weights[0] + weights[1] + weights[2] + weights[3];

					position = new Vector3();
					for (var i = 0; i < 4; i++)
						position += Vector3.Transform(vertex.Position, m_boneTransforms[vertex.Indices[i]]) * (weights[i] / fWeightSum);
				}

				cData.setPosision(nIndex, ref position);
			}
		}
	}
}
