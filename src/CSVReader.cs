using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a CSV text asset from Resources. The first line is the header; every later line becomes
/// one dictionary keyed by the header names. Quoted cells may hold commas, line breaks and doubled
/// quotes (""). Whole-number cells become int objects, other numbers float objects, the rest
/// strings. Blank lines are skipped; a short row leaves its missing columns out.
/// </summary>
public static class CSVReader {

	public static List<Dictionary<string, object>> Read(string file) {
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		TextAsset data = Resources.Load(file) as TextAsset;
		List<List<string>> rows = splitRows(data.text);
		if(rows.Count == 0) {
			return list;
		}

		List<string> header = rows[0];
		for(int i = 1; i < rows.Count; i++) {
			if(rows[i].Count == 1 && rows[i][0].Length == 0) {
				continue;
			}
			Dictionary<string, object> entry = new Dictionary<string, object>();
			for(int j = 0; j < header.Count && j < rows[i].Count; j++) {
				entry[header[j]] = toValue(rows[i][j]);
			}
			list.Add(entry);
		}
		return list;
	}

	private static List<List<string>> splitRows(string text) {
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool inQuotes = false;
		for(int i = 0; i < text.Length; i++) {
			char c = text[i];
			if(inQuotes) {
				if(c != '"') {
					cell.Append(c);
				} else if(i + 1 < text.Length && text[i + 1] == '"') {
					cell.Append('"');
					i++;
				} else {
					inQuotes = false;
				}
			} else if(c == '"') {
				inQuotes = true;
			} else if(c == ',') {
				row.Add(cell.ToString());
				cell.Length = 0;
			} else if(c == '\n' || c == '\r') {
				if(c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') {
					i++;
				}
				row.Add(cell.ToString());
				cell.Length = 0;
				rows.Add(row);
				row = new List<string>();
			} else {
				cell.Append(c);
			}
		}
		if(cell.Length > 0 || row.Count > 0) {
			row.Add(cell.ToString());
			rows.Add(row);
		}
		return rows;
	}

	private static object toValue(string cell) {
		int n;
		float f;
		if(int.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) {
			return n;
		}
		if(float.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) {
			return f;
		}
		return cell;
	}
}
