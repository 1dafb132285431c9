using OBDEZA;
using Xunit;

public class LocaleTests
{
	// MCSVFile: CSV text into rows/cells as the tables' readers index them (Game.12, SimpleLocale, SystemConfig).
	[Fact]
	public void CsvFileReadsQuotedCellsRowsAndFallbacks()
	{
		MCSVFile csv = MCSVFile.LoadStream("LABEL_1,x,\"Hello, \"\"you\"\"\"\r\n12,\"two\nlines\", 7 \n");

		Assert.Equal(3, csv.NumRow());                       // the trailing line break leaves an empty last row
		Assert.Equal("Hello, \"you\"", csv.GetString(0, 2));
		Assert.Equal("two\nlines", csv.GetString(1, 1));
		Assert.Equal(12, csv.GetInt(1, 0));
		Assert.Equal(7, csv.GetInt(1, 2));
		Assert.Equal(0, csv.GetInt(0, 0));                   // not a number
		Assert.Equal(5, csv.GetInt(2, 0, 5));                // empty cell
		Assert.Equal("1.0", csv.GetString(0, 9, "1.0"));      // past the row's end
		Assert.Equal("", csv.GetString(9, 0));
	}
}
