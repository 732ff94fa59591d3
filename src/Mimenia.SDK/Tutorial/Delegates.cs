/*
 * Builds a delegate of an event's own handler type that ignores its arguments and calls a
 * parameterless Action, so one callback can subscribe to events of any signature. For example, for
 * Action<int> it builds (int x) => handler().
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

public static class Delegates
{
    public static Delegate Make(EventInfo ev, Action handler)
    {
        var invoke = ev.EventHandlerType.GetMethod("Invoke");
        var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
        Expression body = Expression.Invoke(Expression.Constant(handler));
        // A handler type with a return value gets that type's default after the call, for example
        // false for Func<bool>.
        if (invoke.ReturnType != typeof(void))
            body = Expression.Block(body, Expression.Default(invoke.ReturnType));
        return Expression.Lambda(ev.EventHandlerType, body, parameters).Compile();
    }
}
