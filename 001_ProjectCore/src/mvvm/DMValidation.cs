/*
 * Pairs a condition with the error message for a failed check; both are set only by the
 * constructor. The condition stays an expression tree, so whoever evaluates it must compile it and
 * decide whether true means pass.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Linq.Expressions;

namespace ProjectCore.mvvm
{
    /// <summary>
    /// 定义验证条件
    /// </summary>
    public class DMValidation
    {
        public DMValidation(Expression<Func<bool>> expression, string errorMessage)
        {
            this.Expression = expression;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// 验证条件(比如： () => string.IsNullOrEmpty(this.NewName) 或者 () => this.NewName.Length >= 6)
        /// </summary>
        public Expression<Func<bool>> Expression { get; private set; }

        /// <summary>
        /// 验证失败时的错误信息
        /// </summary>
        public string ErrorMessage { get; private set; }
    }
}
