using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace OBDEZA
{
	/// <summary>
	/// A table read from CSV text: rows of cells, indexed (row, column) from 0. Fields are separated
	/// by commas; a field in double quotes may hold commas, line breaks and doubled quotes ("").
	/// Every line break ends a row, so text that ends with a line break has an empty last row
	/// (the callers read up to NumRow() - 1).
	/// </summary>
	public class MCSVFile
	{
		List<string[]> myRows = new List<string[]>();

		public static MCSVFile LoadStream(string text)
		{
			MCSVFile file = new MCSVFile();
			List<string> row = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			text = text ?? string.Empty;

			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c == '"')
					{
						if (i + 1 < text.Length && text[i + 1] == '"')
						{
							cell.Append('"');
							i++;
						}
						else
							quoted = false;
					}
					else
						cell.Append(c);
				}
				else if (c == '"')
					quoted = true;
				else if (c == ',')
				{
					row.Add(cell.ToString());
					cell.Length = 0;
				}
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						i++;
					row.Add(cell.ToString());
					cell.Length = 0;
					file.myRows.Add(row.ToArray());
					row.Clear();
				}
				else
					cell.Append(c);
			}
			row.Add(cell.ToString());
			file.myRows.Add(row.ToArray());
			return file;
		}

		/// <summary>
		/// Reads a CSV text asset from Resources (path without extension); null if there is none.
		/// </summary>
		public static MCSVFile LoadFile(string path)
		{
			TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
			if (asset == null)
				return null;
			return LoadStream(asset.text);
		}

		/// <summary>
		/// Reads the binary form of a table from a Resources asset; null if there is none.
		/// </summary>
		public static MCSVFile LoadBinary(string path)
		{
			return _FromBinary(Resources.Load(path, typeof(TextAsset)) as TextAsset);
		}

		/// <summary>
		/// Reads the binary form of a table from the bundle's main asset; null if it holds none.
		/// </summary>
		public static MCSVFile LoadBinaryFromBundle(AssetBundle bundle)
		{
			return _FromBinary(bundle.mainAsset as TextAsset);
		}

		// Binary form: row count, then per row its cell count and the cells (length-prefixed UTF-8).
		static MCSVFile _FromBinary(TextAsset asset)
		{
			if (asset == null)
				return null;
			byte[] bytes = asset.bytes;
			if (bytes.Length == 0)
				return null;

			MCSVFile file = new MCSVFile();
			using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8))
			{
				int rows = reader.ReadInt32();
				for (int r = 0; r < rows; r++)
				{
					string[] row = new string[reader.ReadInt32()];
					for (int c = 0; c < row.Length; c++)
						row[c] = reader.ReadString();
					file.myRows.Add(row);
				}
			}
			return file;
		}

		public int NumRow()
		{
			return myRows.Count;
		}

		/// <summary>
		/// The cell's text, or defaultValue for a cell that is empty or outside the table.
		/// </summary>
		public string GetString(int row, int col, string defaultValue = "")
		{
			if (row < 0 || row >= myRows.Count || col < 0 || col >= myRows[row].Length)
				return defaultValue;
			string value = myRows[row][col];
			return value.Length == 0 ? defaultValue : value;
		}

		/// <summary>
		/// The cell read as an integer, or defaultValue where it is missing or not a number.
		/// </summary>
		public int GetInt(int row, int col, int defaultValue = 0)
		{
			int value;
			if (int.TryParse(GetString(row, col).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				return value;
			return defaultValue;
		}
	}
}
