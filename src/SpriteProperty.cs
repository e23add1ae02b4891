/*
 * Holds four float stats set once by the constructor; the fields stay public and writable
 * afterwards.
 */
using FairyGUI;

public class SpriteProperty
{
    public float _power;
    public float _agile;
    public float _constitution;
    public float _element;

    public SpriteProperty(float power, float agile, float constitution, float element)
    {
        _power = power;
        _agile = agile;
        _constitution = constitution;
        _element = element;
    }
}
