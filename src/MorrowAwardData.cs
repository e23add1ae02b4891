/*
 * Activity data that ends once the saved MorrowAwardSave.IsOver flag is set.
 */
using BayatGames.SaveGamePro;
public class MorrowAwardData : ActivitySpace.ActivityDataBase
{
    public override void Init()
    {
     
    }


    public override bool Over()
    {
        return MorrowAwardSave.Loads().IsOver;
    }

    
}
