using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elleza.Xna.Animation.LED
{
	/// <summary>
	/// Полигон меша, используемый для столкновения
	/// </summary>
	public struct CollisionInfo
	{
		/// <summary>
		/// Меш содержащий полигон
		/// </summary>
		public ModelMesh mesh;

		public int nMeshIndex;

		/// <summary>
		/// Индексы вершин
		/// </summary>
		public int vertexIndex0;
		public int vertexIndex1;
		public int vertexIndex2;

		private ModelAnimator modelAnimator;

		/// <summary>
		/// Конструктор
		/// </summary>
		internal CollisionInfo(ModelAnimator _modelAnimator, ModelMesh _mesh, int _meshIndex, int _vertexIndex0, int _vertexIndex1, int _vertexIndex2)
		{
			mesh = _mesh;
			nMeshIndex = _meshIndex;

			vertexIndex0 = _vertexIndex0;
			vertexIndex1 = _vertexIndex1;
			vertexIndex2 = _vertexIndex2;

			modelAnimator = _modelAnimator;
		}

		/// <summary>
		/// Получить среднюю точку треугольника
		/// </summary>
		public Vector3 getAveragePoint()
		{
			// Lets the animator fill this mesh's CollisionData before it is read. The struct is
			// passed by ref, so the animator can also change this copy's fields.
			modelAnimator.createCollisionPolygon(ref this);

			// Throws InvalidCastException if the mesh Tag does not hold a CollisionData.
			var cData = (CollisionData)mesh.Tag;
	
			Vector3 v0 = cData.m_VertexBuffer[vertexIndex0].Position;
			Vector3 v1 = cData.m_VertexBuffer[vertexIndex1].Position;
			Vector3 v2 = cData.m_VertexBuffer[vertexIndex2].Position;

			// This is the centroid of the triangle. For example, vertices at (0,0,0), (3,0,0) and
			// (0,3,0) give (1,1,0).
			return (v0 + v1 + v2) / 3;
		}
	}

	/// <summary>
	/// Расширение ModelMesh
	/// Хранит индексный буфер и вершины для получения информации о полигоне столкновения
	/// </summary>
	public class CollisionData
	{
		/// <summary>
		///  Индексы используются для определения треугольника
		/// </summary>
		public short[] m_IndexBuffer;
		/// <summary>
		///  Вершины уже модифицированные
		/// </summary>
		public VertexPositionNormalTextureWeight[] m_VertexBuffer;

		/// <summary>
		/// Исходные вершины
		/// </summary>
		public VertexPositionNormalTextureWeight[] m_VertexBufferSrc;
	

		/// <summary>
		/// Признак модифицированной вершины
		/// </summary>
		public bool[] m_isSet;

		public CollisionData(short[] indexBuffer, VertexPositionNormalTextureWeight[] vertexBuffer)
		{
			m_IndexBuffer = indexBuffer;
			// There are two arrays that start equal. m_VertexBufferSrc keeps the input positions,
			// while m_VertexBuffer receives the positions written by setPosision.
			m_VertexBuffer = new VertexPositionNormalTextureWeight[vertexBuffer.Length];
			m_VertexBufferSrc = new VertexPositionNormalTextureWeight[vertexBuffer.Length];
			// The elements are structs, so each assignment copies the vertex. Later writes do not
			// touch the caller's array.
			for (var i = 0; i < vertexBuffer.Length; i++)
			{
				m_VertexBufferSrc[i] = vertexBuffer[i];

				m_VertexBuffer[i] = vertexBuffer[i];


			}

			// All flags start false, meaning that no vertex position has been set yet.
			m_isSet = new bool[m_VertexBuffer.Length];

		}

		/// <summary>
		/// Установить позицию для вершины
		/// </summary>
		public void setPosision(int nIndex, ref Vector3 vec)
		{
			m_VertexBuffer[nIndex].Position = vec;
			// isSetPos reports true for this vertex from this point on. Nothing in this class
			// clears the flag again.
			m_isSet[nIndex] = true;
		}

		/// <summary>
		/// Проверка уже была установлена вершина или нет
		/// </summary>
		public bool isSetPos(int nIndex)
		{
			return m_isSet[nIndex];
		}

	}


	/// <summary>
	/// Структура используемая для определения полигона
	/// </summary>
	[Serializable]
	public struct VertexPositionNormalTextureWeight
	{

		/// <summary>
		/// Позиция вершины
		/// </summary>
		public Vector3 Position;
		/// <summary>
		/// Нормаль вершины
		/// </summary>
		public Vector3 Normal;
		/// <summary>
		/// Текстурные координаты
		/// </summary>
		public Vector2 TextureCoordinate;

		/// <summary>
		/// Фиксированный буфер индексов
		/// </summary>
		public unsafe fixed byte Indices[4];

		/// <summary>
		/// This field is always set to White by the constructor, and the weight argument is not
		/// read.
		/// </summary>
		public Color Weight;

		public static int SizeInBytes
		{
			get
			{
				// The size is 12 + 12 + 8 + 4 + 4 bytes, which is 40. It must match the last
				// offset in VertexElements (36) plus the 4 bytes of Weight.
				return 40;
			}
		}
		/// <summary>
		/// Структура вершины
		/// </summary>
		public static readonly VertexElement[] VertexElements =
			{
				new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
				new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
				new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
				new VertexElement(0, 32, VertexElementFormat.Byte4, VertexElementMethod.Default, VertexElementUsage.BlendIndices, 0),
				new VertexElement(0, 36, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.BlendWeight, 0),
			};



		/// <summary>
		/// Вершина
		/// </summary>
		/// <param name="position">Позиция</param>
		/// <param name="normal">Нормаль</param>
		/// <param name="textureCoordinate">Текстурные координаты</param>
		/// <param name="indices">Индексы</param>
		/// <param name="weight">Весы</param>
		public unsafe VertexPositionNormalTextureWeight(Vector3 position, Vector3 normal, Vector2 textureCoordinate, byte[] indices, byte[] weight)
		{
			Position = position;
			Normal = normal;
			TextureCoordinate = textureCoordinate;
			Weight = Color.White;
			// Copies exactly four bytes. The indices array must hold at least 4 elements, or an
			// IndexOutOfRangeException is thrown.
			for (var i = 0; i < 4; i++)
			{
				fixed (byte* pIndices = Indices)
				{
					pIndices[i] = indices[i];
				}
			}

		}

	}

}
