/*
 * Checks how the CSV tables are read: a row fetched by id through the generated accessors, array
 * cells turned into counted lists, composite ids, two-dimensional matrix cells, and -1 returned
 * for a missing id, column or table.
 */
using Xunit;

public class ConfigTablesTests : GameTest
{
    [Fact]
    public void TableRowIsReadByIdThroughConfigManager()
    {
        CSV.Items.line coin = CSV.Items.getline(1);
        Assert.Equal("金币", (string)coin.name);
        Assert.Equal(9999999, (int)coin.maxStack);
    }

    [Fact]
    public void ArrayCellSplitsOnBarAndEmptyCellIsEmpty()
    {
        CSV.ArrayInt range = CSV.Items.getline(40001).currencyRange;
        Assert.Equal(2, range.Count);
        Assert.Equal(15, range[1]);
        // An empty currencyRange cell on row 1 gives an empty list rather than one element.
        Assert.Equal(0, CSV.Items.getline(1).currencyRange.Count);
    }

    [Fact]
    public void MissingIdReadsAsMinusOne()
    {
        CSVReader items = CSV.Items.Instance();
        Assert.Equal("-1", items.getstringById("424242", CSV.Items._name));
        Assert.Equal(-1, items.getintById("1", "noSuchColumn"));
    }

    [Fact]
    public void CompositeIdAndMatrixCellAreRead()
    {
        Assert.Equal(0, (int)CSV.WpnExp.getline("1_1").TalentPoint);
        CSV.MatrixInt attrs = CSV.GenreMaster.getline(1).attrs;
        Assert.Equal(2, attrs.Count);
        // The first index picks the row and the second the value within it.
        Assert.Equal(10, attrs[0, 1]);
        Assert.Equal(8, attrs[1, 0]);
    }

    [Fact]
    public void MissingTableReadsAsMinusOne()
    {
        Assert.Equal("-1", ConfigManager.GetCsvData("NoSuchTable").getstringById("1", "name"));
    }
}
