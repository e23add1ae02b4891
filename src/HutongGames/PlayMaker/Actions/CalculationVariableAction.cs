/*
 * Evaluates a chain of float operands strictly left to right, with no operator precedence, and
 * writes the result into SaveVariable before finishing. Each entry's operator joins that entry to
 * the next one, so the last entry's operator is never read.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 【计算变量】的行为
    /// </summary>
    [ActionCategory("MyAction/Tool")]
    public class CalculationVariableAction : FsmStateAction
    {
        /// <summary>
        /// 行动选项
        /// </summary>
        public enum Operator
        {
            Add,
            Subtract,
            Multiply,
            Divide,
            /// <summary>
            /// END, and any value outside the four arithmetic cases, leaves the running result
            /// unchanged in OnEnter.
            /// </summary>
            END
        }
        /// <summary>
        /// 计算变量类
        /// </summary>
        public class Variable : FsmStateAction
        {
            /// <summary>
            /// 变量
            /// </summary>
            public FsmFloat m_Variable;
            /// <summary>
            /// 运算符
            /// </summary>
            public Operator m_Operator;
        }
        /// <summary>
        /// 公式包
        /// </summary>
        public Variable[] ArrVariableBag;
        /// <summary>
        /// 保存的变量
        /// </summary>
        public FsmFloat SaveVariable;

        /// <summary>
        /// 进入状态
        /// </summary>
        public override void OnEnter()
        {
            // Seeds the running value from the first entry, so the array needs at least one entry.
            // Example: 2 (Add), 3 (Multiply), 4 gives (2+3)*4 = 20, not 14.
            float fTemp = ArrVariableBag[0].m_Variable.Value;
            for (int i = 1; i < ArrVariableBag.Length; i++)
            {
                // The operator comes from the previous entry. END does not stop the chain: it only
                // skips the operand after it, and later operands still apply through their own
                // predecessors' operators.
                switch (ArrVariableBag[i - 1].m_Operator)
                {
                    case Operator.Add:
                        fTemp+= ArrVariableBag[i].m_Variable.Value;
                        break;
                    case Operator.Subtract:
                        fTemp -= ArrVariableBag[i].m_Variable.Value;
                        break;
                    case Operator.Multiply:
                        fTemp *= ArrVariableBag[i].m_Variable.Value;
                        break;
                    case Operator.Divide:
                        // A zero operand follows float rules and yields infinity or NaN instead of
                        // throwing.
                        fTemp /= ArrVariableBag[i].m_Variable.Value;
                        break;
                    case Operator.END:
                        break;
                    default:
                        break;
                }
            }
            //保存值
            SaveVariable.Value = fTemp;
            //结束
            Finish();
        }
    }
}
