/*
 * Reports the node's scale from GetScale as its computed value.
 */
using System;

sealed class ScalarSource : ScaledNode
{
    #region Calculation


    public double ComputeValue()
    {
        System.Double answer = 0;
        answer = this.GetScale();

        return answer;
    }

    #endregion Calculation
}
