/*
 * Recolours a UI graphic's mesh in two flat colour bands: ModifyMesh expands the mesh into a
 * triangle stream, Gradation picks colorTop or colorBottom for each vertex by its place within
 * each six-vertex quad, and the result replaces the original geometry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スターとTakoyasuのGradationを制御
/// Consumeable_GemShopの課金アイテムのカラーを変更
/// </summary>

public class GradationText : BaseMeshEffect {
    public Color colorTop = Color.white;//上部のスターの色
    public Color colorBottom = Color.white;//下部のジェムの色

    public override void ModifyMesh(VertexHelper vh) {
        if (!IsActive())
            return;

        var vertices = new List<UIVertex>();
        vh.GetUIVertexStream(vertices);


        Gradation(vertices);


        // Clearing first matters, or the recoloured triangles are added on top of the original
        // ones.
        vh.Clear();
        vh.AddUIVertexTriangleStream(vertices);
    }

    //vertices 0 => 1 => 2 内部の右上半分
    //vertices 3 => 4 => 5 内部の左下半分
    private void Gradation(List<UIVertex> vertices){

        for (int i = 0; i < vertices.Count; i++) {
            var vertex = vertices[i];

            //カウントが0,1,5の時上部、
            //3,4,2の時下部と判断

            vertex.color = (i % 6 == 0 || i % 6 == 1 || i % 6 == 5) ? colorTop : colorBottom;
            // UIVertex is a struct, so the edited copy must be written back or the colour is lost.
            vertices[i] = vertex;
        }
    }
}
