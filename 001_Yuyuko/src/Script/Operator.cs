/*
 * Expression operators for the script language. Each operator holds a fixed number of operand
 * generators and is itself an IGenerator, so operators nest into trees. The tree is evaluated
 * afresh whenever GetNumber, GetBool or GetString is called. Operands come either from code,
 * checked against the expected count, or from the child nodes of an XML element, each loaded
 * through GeneratorBase.Load. Arithmetic operators compute floats and treat any non-zero result as
 * true. Logical and comparison operators compute booleans and report true as 1 and false as 0.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Yuyuko.Script
{
    public abstract class Operator : IGenerator
    {
        /// <summary>
        /// Allocated by the count constructor. The code-supplied path then replaces this array with
        /// the caller's own array once its length has been checked.
        /// </summary>
        private IGenerator[] _operands;
        protected IGenerator[] Operands {
            get { return this._operands; }
        }
        
        /// <summary>
        /// Expected operand count, fixed by the subclass: one for unary operators, two for binary
        /// ones.
        /// </summary>
        private int _operandCount;

        /// <summary>
        /// Chains to the count constructor first so the slots exist, then validates the supplied
        /// operands. The name is used only in the error message.
        /// </summary>
        public Operator (string name, int operandCount, params IGenerator[] operands)
            : this(operandCount)
        {
            this.LoadOperands(name, operands);
        }

        public Operator(int operandCount, XmlNode source)
            : this (operandCount)
        {
            this.LoadOperands(source);
        }

        /// <summary>
        /// Only allocates the operand slots. Both public constructors chain here before loading
        /// operands.
        /// </summary>
        internal Operator (int operandCount)
        {
            this._operands = new IGenerator[operandCount];
            this._operandCount = operandCount;
        }


        protected virtual void LoadOperands (string name, IGenerator[] operands)
        {
            // A wrong count throws. For example, two operands given to "round" report that it
            // expects exactly 1 operand and 2 were supplied.
            if (operands.Length != _operandCount)
                throw new Exception(string.Format("Operator {0} expects exactly {1} operands, {2} supplied.",
                    name, this._operandCount, operands.Length));

            _operands = operands;
        }

        /// <summary>Loads the operands contained in the given XmlNode</summary>
        /// <param name="source">The XmlNode containing the XML node tree to extract the operands from</param>
        protected virtual void LoadOperands(XmlNode source)
        {
            List<XmlNode> childNodes = new List<XmlNode>();
            // Whitespace text nodes and comments are ignored so XML formatting does not count as
            // operands.
            foreach(XmlNode child in source.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Whitespace && child.NodeType != XmlNodeType.Comment)
                    childNodes.Add(child);
            }
            // Elements and non-whitespace text nodes all count. So three elements under a binary
            // operator throw, and an empty element under a unary operator reports 0 supplied.
            if (childNodes.Count != this._operandCount)
                throw new Exception(string.Format("Operator {0} expects exactly {1} operands, {2} supplied.",
                    source.Name, this._operandCount, childNodes.Count));

            for (int i=0; i<childNodes.Count; i++)
            {
                // Operands keep document order, so for minus, divide and the comparisons the first
                // child is the left-hand side.
                _operands[i] = GeneratorBase.Load(childNodes[i]);
            }
        }


        /// <summary>Gets the string represented by the operator</summary>
        /// <returns>The string represented</returns>
        public abstract string GetString();

        /// <summary>Gets the number represented by the operator</summary>
        /// <returns>The number represented</returns>
        public abstract float GetNumber();

        /// <summary>Gets the boolean represented by the operator</summary>
        /// <returns>The boolean represented</returns>
        public abstract bool GetBool();
    }

    /// <summary>
    /// Fixes the operand count at one. Both constructor paths end in Operator's count check.
    /// </summary>
    public abstract class UnaryOperator : Operator
    {
        public UnaryOperator(XmlNode source)
            : base(1, source) { }

        public UnaryOperator(string name, params IGenerator[] operands)
            :base (name, 1, operands) {}
    }
    /// <summary>
    /// Fixes the operand count at two. Both constructor paths end in Operator's count check.
    /// </summary>
    public abstract class BinaryOperator : Operator
    {
        public BinaryOperator (XmlNode source) : base(2, source) { }

        public BinaryOperator(string name, params IGenerator[] operands)
            : base (name, 2, operands) { }
    }


    #region Binary Operators
    public class AddOperator : BinaryOperator
    {
        public AddOperator (XmlNode source) : base (source) {}

        /// <summary>
        /// Both operands are evaluated again on every call, so nothing is cached between GetNumber,
        /// GetBool and GetString.
        /// </summary>
        private float GetResult()
        {
            return this.Operands[0].GetNumber() + this.Operands[1].GetNumber();
        }

        /// <summary>
        /// Any non-zero sum counts as true; 2 and -2 sum to 0, which is false.
        /// </summary>
        public override bool GetBool()
        {
            return (this.GetResult() != 0);
        }
        public override float GetNumber()
        {
            return this.GetResult();
        }
        public override string GetString()
        {
            // float.ToString with no culture uses the current culture, so 1.5 may be written with
            // a comma on some machines.
            return this.GetResult().ToString();
        }
    }

    public class MinusOperator : BinaryOperator
    {
        public MinusOperator(XmlNode source) : base(source) { }

        private float GetResult()
        {
            // Operand 0 minus operand 1: operands 5 and 3 give 2, and 3 and 5 give -2.
            return this.Operands[0].GetNumber() - this.Operands[1].GetNumber();
        }

        public override bool GetBool()
        {
            return (this.GetResult() != 0);
        }
        public override float GetNumber()
        {
            return this.GetResult();
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }

    public class MultiplyOperator : BinaryOperator
    {
        public MultiplyOperator(XmlNode source) : base(source) { }
        /// <summary>
        /// Code-built form. The name "multiply" only appears in the count error message.
        /// </summary>
        public MultiplyOperator(params IGenerator[] operands) : base("multiply", operands) { }

        private float GetResult()
        {
            return this.Operands[0].GetNumber() * this.Operands[1].GetNumber();
        }

        public override bool GetBool()
        {
            return (this.GetResult() != 0);
        }
        public override float GetNumber()
        {
            return this.GetResult();
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }

    public class DivideOperator : BinaryOperator
    {
        public DivideOperator(XmlNode source)
            : base(source) { }

        private float GetResult()
        {
            // Float division never throws: 1 / 0 gives positive infinity and 0 / 0 gives NaN. Both
            // are non-zero, so GetBool reports true for them.
            return this.Operands[0].GetNumber() / this.Operands[1].GetNumber();
        }

        public override bool GetBool()
        {
            return (this.GetResult() != 0);
        }
        public override float GetNumber()
        {
            return this.GetResult();
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }

    public class AndOperator : BinaryOperator
    {
        public AndOperator (XmlNode source) : base (source) {}

        private bool GetResult()
        {
            // Short-circuits: when the first operand is false, the second is never evaluated.
            return Operands[0].GetBool() && Operands[1].GetBool();
        }

        public override bool GetBool()
        {
            return GetResult();
        }
        public override float GetNumber()
        {
            // True maps to 1 and false to 0, so logical results can feed arithmetic operators.
            return (this.GetResult() ? 1 : 0);
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }

    public class OrOperator : BinaryOperator
    {
        public OrOperator(XmlNode source) : base(source) { }

        private bool GetResult()
        {
            // Short-circuits: when the first operand is true, the second is never evaluated.
            return Operands[0].GetBool() || Operands[1].GetBool();
        }

        public override bool GetBool()
        {
            return GetResult();
        }
        public override float GetNumber()
        {
            return (this.GetResult() ? 1 : 0);
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }

    public class EqualityOperator : BinaryOperator
    {
        public EqualityOperator(XmlNode source)
            : base(source) { }

        private bool GetResult()
        {
            // Exact float equality with no tolerance. Operands that differ only by rounding
            // compare unequal.
            return this.Operands[0].GetNumber() == this.Operands[1].GetNumber();
        }

        public override bool GetBool()
        {
            return GetResult();
        }
        public override float GetNumber()
        {
            return (this.GetResult() ? 1 : 0);
        }
        public override string GetString()
        {
            // bool.ToString gives "True" or "False", not 1 or 0.
            return this.GetResult().ToString();
        }
    }

    public class LessThanOperator : BinaryOperator
    {
        public LessThanOperator(XmlNode source) : base(source) { }

        private bool GetResult()
        {
            // Operand 0 < operand 1: operands 2 and 3 give true, and GetNumber then returns 1.
            return this.Operands[0].GetNumber() < this.Operands[1].GetNumber();
        }

        public override bool GetBool()
        {
            return GetResult();
        }
        public override float GetNumber()
        {
            return (this.GetResult() ? 1 : 0);
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }

    public class GreaterThanOperator : BinaryOperator
    {
        public GreaterThanOperator(XmlNode source) : base(source) { }

        private bool GetResult()
        {
            // Operand 0 > operand 1: operands 3 and 3 give false, so GetNumber returns 0.
            return this.Operands[0].GetNumber() > this.Operands[1].GetNumber();
        }

        public override bool GetBool()
        {
            return GetResult();
        }
        public override float GetNumber()
        {
            return (this.GetResult() ? 1 : 0);
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }

    public class LEqualOperator : BinaryOperator
    {
        public LEqualOperator(XmlNode source) : base(source) { }

        private bool GetResult()
        {
            // Operand 0 <= operand 1: operands 3 and 3 give true.
            return this.Operands[0].GetNumber() <= this.Operands[1].GetNumber();
        }

        public override bool GetBool()
        {
            return GetResult();
        }
        public override float GetNumber()
        {
            return (this.GetResult() ? 1 : 0);
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }

    public class GEqualOperator : BinaryOperator
    {
        public GEqualOperator(XmlNode source) : base(source) { }
        /// <summary>
        /// Code-built form. The name "gequal" only appears in the count error message.
        /// </summary>
        public GEqualOperator(params IGenerator[] operands) : base("gequal", operands) { }

        private bool GetResult()
        {
            // Operand 0 >= operand 1: operands 2 and 3 give false.
            return this.Operands[0].GetNumber() >= this.Operands[1].GetNumber();
        }

        public override bool GetBool()
        {
            return GetResult();
        }
        public override float GetNumber()
        {
            return (this.GetResult() ? 1 : 0);
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }

    public class NotEqualityOperator : BinaryOperator
    {
        public NotEqualityOperator(XmlNode source) : base(source) { }

        private bool GetResult()
        {
            // Compares numbers, like the equality operator it negates.
            return this.Operands[0].GetNumber() != this.Operands[1].GetNumber();
        }

        public override bool GetBool()
        {
            return GetResult();
        }
        public override float GetNumber()
        {
            return (this.GetResult() ? 1 : 0);
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }
    #endregion Binary Operators


    #region Unary Operators
    public class NotOperator : UnaryOperator
    {
        public NotOperator(XmlNode source) : base(source) { }

        private bool GetResult()
        {
            // Negates the operand's GetBool result. GetNumber then turns true into 1 and false
            // into 0.
            return !this.Operands[0].GetBool();
        }

        public override bool GetBool()
        {
            return GetResult();
        }
        public override float GetNumber()
        {
            return (this.GetResult() ? 1 : 0);
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }

    public class RoundOperator : UnaryOperator
    {
        public RoundOperator (XmlNode source) : base(source){}
        /// <summary>
        /// Code-built form. The name "round" only appears in the count error message.
        /// </summary>
        public RoundOperator(params IGenerator[] operands) : base("round", operands) { }

        private float GetResult()
        {
            // Math.Round without a midpoint mode rounds halves to even, so 2.5 gives 2 and 3.5
            // gives 4.
            return (float)Math.Round(this.Operands[0].GetNumber());
        }

        public override bool GetBool()
        {
            // A value that rounds to zero, such as 0.4, counts as false.
            return this.GetResult() != 0;
        }
        public override float GetNumber()
        {
            return this.GetResult();
        }
        public override string GetString()
        {
            return this.GetResult().ToString();
        }
    }
    #endregion Unary Operators
}
