using System;

namespace SELLEVIK.Zenbevan.Core
{

/// <summary>
/// CpSerializeFieldAttribute is an attribute for serializer.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class CpSerializeFieldAttribute : Attribute
{
    /// <summary>
    /// Null when the attribute is built with only an order.
    /// </summary>
    private string name_;
    /// <summary>
    /// Int32.MaxValue when the attribute is built with only a name.
    /// </summary>
    private int order_;

    /// <summary>
    /// Constructs a new instance with an element name.
    /// </summary>
    /// <param name="name">a name of an element which
    /// the field will be replaced</param>
    public CpSerializeFieldAttribute(string name) : this(Int32.MaxValue, name)
    {
    }

    /// <summary>
    /// Constructs a new instance with its order.
    /// </summary>
    /// <param name="order">order</param>
    public CpSerializeFieldAttribute(int order) : this(order, null)
    {
    }

    /// <summary>
    /// Constructs a new instance with its order and element name.
    /// </summary>
    /// <param name="order">order</param>
    /// <param name="name">a name of an element which
    /// the field will be replaced</param>
    public CpSerializeFieldAttribute(int order, string name)
    {
        // Set once here and exposed read-only, so an attribute instance never changes.
        order_ = order;
        name_ = name;
    }

    /// <summary>
    /// Gets element name.
    /// </summary>
    /// <value>name of element</value>
    public string Name
    {
        get { return this.name_; }
    }

    /// <summary>
    /// Gets order.
    /// </summary>
    /// <value>order</value>
    public int Order
    {
        get { return this.order_; }
    }

}

}
