/*
 * Contract for applying a random color, an explicit color or a special color chosen by ID.
 */
using UnityEngine;

public interface IColorMaker
{
    void SetRandomColor();

    void SetColor(Color color);

    void SetSpecialColor(int id);
}
