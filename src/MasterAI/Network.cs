/*
 * Implements a small fully connected network. Each Link holds the weights between two consecutive
 * layers, with a row per earlier neuron and a column per later one, and each Neuron keeps its
 * value from the last pass. Answer feeds input forward through a sine activation. Learn must
 * follow the Answer whose output it corrects, since it reuses the neuron values that pass left.
 * Save and Load write and read the weights as space-separated numbers in layer, row, column order.
 */
using UnityEngine;
using PrilaVan;

namespace MasterAI
{
public class Network
{
	private Neuron[][]  m_Matrix; // [ layer index ] [ neuron index ]
	private Link[]      m_Weights;// [ level index ] 

    private float m_DeltaD = 0.15f;

    /// <summary>
    /// NextDouble lies in [0,1), so every starting weight lies in [0.3, 0.8).
    /// </summary>
    public Network(int[] size)
	{
		m_Matrix = new Neuron[size.Length][];
		m_Weights = new Link[size.Length - 1];

		for (int i = 1; i < size.Length; i++ ) 
		{
			m_Weights[i - 1] = new Link( size[i-1], size[i] );
		}

		for (int i = 0; i < m_Matrix.Length; i++)
		{
			m_Matrix[i]= new Neuron[ size[i] ];

			for (int j = 0; j < m_Matrix[i].Length; j++)
			{
				m_Matrix[i][j] = new Neuron();
			}
		}

		for (int i = 0; i < m_Weights.Length; i++)
		for (int j = 0; j < m_Weights[i].RowSize; j++)
		for (int t = 0; t < m_Weights[i].ColumnSize; t++)
			m_Weights[i].Set(j,t,(((float) MasterScript.rand.NextDouble())/2f + 0.3f) );
	}

	/// <summary>
	/// weights is read in Save's order and must hold one value per link entry; for sizes {4,4,1}
	/// that is 16 + 4 = 20.
	/// </summary>
	public Network(int[] size, float[] weights)
	{
		m_Matrix = new Neuron[size.Length][];
		m_Weights = new Link[size.Length - 1];

		for (int i = 1; i < size.Length; i++ ) 
		{
			m_Weights[i - 1] = new Link( size[i-1], size[i] );
		}

		for (int i = 0; i < m_Matrix.Length; i++)
		{
			m_Matrix[i]= new Neuron[ size[i] ];

			for (int j = 0; j < m_Matrix[i].Length; j++)
			{
				m_Matrix[i][j] = new Neuron();
			}
		}

		int k = 0;

		for (int i = 0; i < m_Weights.Length; i++)
		for (int j = 0; j < m_Weights[i].RowSize; j++)
		for (int t = 0; t < m_Weights[i].ColumnSize; t++)
			m_Weights[i].Set(j,t,weights[k++] );
	}
	
	/// <summary>
	/// Returns null for a wrong input length. Input values pass through unchanged; each later
	/// neuron is the sine of the weighted sum of the previous layer, and the output is a copy.
	/// </summary>
	public float[] Answer(float[] Input){

		if (Input.Length != m_Matrix[0].Length) {
			return null;
		}

		for (int i = 0; i < Input.Length; i++) {
			m_Matrix[0][i].Power = Input[i];
		}

		for (int j = 1; j < m_Matrix.Length; j++) {
			for (int i = 0; i < m_Matrix[j].Length; i++) {
				int size = m_Weights[j-1].Size;
				m_Matrix[j][i].Power = 0;

				for (int k = 0; k < m_Matrix[j-1].Length; k++) {
					m_Matrix[j][i].Power += m_Matrix[j-1][k].Power * m_Weights[j-1].Weights[k*size + i];
				}

				m_Matrix[j][i].Power = (float) System.Math.Sin(m_Matrix[j][i].Power);
			}
		}

		int lenght = m_Matrix[m_Matrix.Length-1].Length;
		float[] Output = new float[lenght];

		for (int i = 0; i < lenght; i++) {
			Output[i] = m_Matrix[m_Matrix.Length-1][i].Power;
		}

		return Output;
	}

    /// <summary>
    /// Output error is CorrectAnswer minus Answer. Hidden errors are sums of next-layer errors
    /// through the current weights, computed before any weight changes. Each weight then grows by
    /// error times its input value times delta times the cosine of the target neuron's weighted
    /// sum, the derivative of sine. A delta of 0 selects m_DeltaD, 0.15.
    /// </summary>
    public void Learn(float[] CorrectAnswer, float[] Answer, float delta = 0f)
	{
		if (delta == 0f) {
			delta = m_DeltaD;
		}

		float [][] results = new float[m_Matrix.Length][];
		results[m_Matrix.Length - 1] = new float[ CorrectAnswer.Length ];

		for (int i = 0; i < CorrectAnswer.Length; i++) 
		{
			results[m_Matrix.Length - 1][i] = (CorrectAnswer[i] - Answer[i]); 
		}

		for (int i = m_Matrix.Length - 2; i >= 1; i--) 
		{
			results[i] = new float[ m_Matrix[i].Length ];

			for (int j = 0; j < m_Matrix[i].Length; j++)
			{
				for (int t = 0; t < results[i+1].Length; t++)
				{
					results[i][j] += results[i+1][t] * m_Weights[i].Weights[ j * m_Weights[i].Size + t ];
				}
			}
		}

		for (int level = 1; level < m_Weights.Length + 1; level++)
		{			
			float[] t = new float[ m_Weights[level-1].ColumnSize ];

			for (int s = 0; s < m_Weights[level-1].ColumnSize; s++)
			{
				float sum = 0f;

				for (int j = 0; j < m_Weights[level-1].RowSize; j++)
				{
					sum += m_Matrix[level-1][j].Power * m_Weights[level-1].Weights[ j * m_Weights[level-1].Size + s ];
				}

				t[s] = (float) System.Math.Cos( sum );
			}

			for (int j = 0; j < m_Weights[level-1].RowSize; j++)
			{
				for (int s = 0; s < m_Weights[level-1].ColumnSize; s++)
				{
					m_Weights[level-1].Weights[ j * m_Weights[level-1].Size + s ] = m_Weights[level-1].Weights[ j * m_Weights[level-1].Size + s ] + results[level][s] * m_Matrix[level-1][j].Power * delta * t[s];
				}
			}

		}
	}

	public string Save()
	{
        string str = string.Empty;

		for (int i = 0; i < m_Weights.Length; i++)
		for (int j = 0; j < m_Weights[i].RowSize; j++)
		for (int t = 0; t < m_Weights[i].ColumnSize; t++)
            {
				// The trailing space leaves an empty last token after Split, which Load never
				// reads.
				str += m_Weights [i].Weights [j * m_Weights [i].Size + t] + " ";
            }

        return str;
	}

    /// <summary>
    /// Reads exactly as many tokens as there are weights, in Save's order; a string from a network
    /// of other sizes misaligns or runs out of tokens.
    /// </summary>
    public void Load(string str)
    {
        string[] substr = str.Split(' ');
        int t = 0;

		for (int i = 0; i < m_Weights.Length; i++)
		for (int j = 0; j < m_Weights[i].RowSize; j++)
		for (int k = 0; k < m_Weights[i].ColumnSize; k++)
		    m_Weights [i].Weights [j * m_Weights [i].Size + k] = float.Parse( substr[t++] );
    }

	public string Print()
	{
		string str ="NeuronPower: \n";

		for (int i = 0; i < m_Matrix.Length; i++)
		{
			for (int j = 0; j < m_Matrix[i].Length; j++) 
			{
				str += m_Matrix[i][j].Power + " ";
			}
			
			str += "\n";
		}

		
		str +="Weights: \n";

		for (int i = 0; i < m_Weights.Length; i++) 
		{
			for (int t = 0; t < m_Weights[i].RowSize; t++)
			{
				for (int j = 0; j < m_Weights[i].ColumnSize; j++) 
				{
					str += m_Weights[i].Weights[t*m_Weights[i].Size + j] + " ";
				}

				str +="\n";
			}

			str += "next layer:\n";
		}

        return str;
	}
}

public class Neuron
{
	/// <summary>
	/// Value from the most recent Answer pass.
	/// </summary>
	public float Power;
}

public class Link
{
	public float[] Weights;
	public int RowSize, ColumnSize; // [ neuron index in previous layer][ neuron index in next layer ]
    /// <summary>
    /// Row stride of Weights, equal to ColumnSize, so entry (i,j) is Weights[i*Size + j].
    /// </summary>
    public int Size;

	public Link(int row, int column)
	{
		RowSize = row;
		ColumnSize = column;
        Size = ColumnSize;

		Weights = new float[RowSize*ColumnSize];
	}

	public float Get(int i, int j)
	{
		return Weights[i*Size + j];
	}

	public void Set(int i, int j, float value)
	{
		Weights[i*Size + j] = value;
    }
}
}
