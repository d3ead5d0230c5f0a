using UnityEngine;

/// <summary>
/// Breaks its object into cube pieces scattered over the object's size, all under one new object that
/// DestroyAfterTime removes after piecesLifeTime seconds.
/// </summary>
public class KCBasicMeshExploder : MonoBehaviour
{
    public int pieces = 8;
    public float piecesLifeTime = 2f;

    public void Explode()
    {
        GameObject parent = new GameObject("Exploded Pieces");
        parent.transform.position = transform.position;
        Vector3 size = transform.lossyScale;
        for (int i = 0; i < pieces; i++)
        {
            GameObject piece = GameObject.CreatePrimitive(PrimitiveType.Cube);
            piece.transform.parent = parent.transform;
            piece.transform.position = transform.position + new Vector3(Random.Range(-0.5f, 0.5f) * size.x, Random.Range(-0.5f, 0.5f) * size.y, Random.Range(-0.5f, 0.5f) * size.z);
            piece.transform.localScale = size * 0.25f;
        }
        parent.AddComponent<DestroyAfterTime>().waitTime = piecesLifeTime;
    }
}
