/*
 * Vehicle controller link: it passes input and output of type T and controls AI mode, falling,
 * crashes, resets, riding state and deformable meshes.
 */
using UnityEngine;

public interface ILinkToController<T>
{
    T GetOutput();

    void SetInput(T ciod);

    void SetAIController(bool AIC);

    MeshFilter[] GetDeformableMeshFilter();

    void SetPassIn(bool passIn);

    void Reset1(bool canContr, bool changingGear);

    void BigCrash();

    void ResetInput();

    bool GetFall();

    void SetFall(bool fall);
    GameObject GetChassis();
    void AlignMoto();

    bool IsCarRiding();
}
