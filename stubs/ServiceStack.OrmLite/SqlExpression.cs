// Stand-in for ServiceStack.OrmLite's SqlExpression<T> (OrmLite is not served): a SELECT of T's columns built
// from typed lambdas, with joins, conditions joined by AND/OR in call order, ordering and a row limit. Values in
// the lambdas become command parameters. Conditions may compare columns with each other or with values
// (null gives IS NULL), use a bool column alone, and combine with &&, || and !.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace ServiceStack.OrmLite
{
    public class SqlExpression<T>
    {
        readonly IOrmLiteDialectProvider dialect;
        readonly StringBuilder joins = new StringBuilder();
        readonly List<string> orderBy = new List<string>();
        readonly List<object> values = new List<object>();
        string where;
        int? offset;
        int? rows;

        public SqlExpression(IOrmLiteDialectProvider dialectProvider)
        {
            dialect = dialectProvider;
        }

        public SqlExpression<T> Where(Expression<Func<T, bool>> predicate)
        {
            return AppendToWhere("AND", predicate);
        }

        public SqlExpression<T> Where<Target>(Expression<Func<Target, bool>> predicate)
        {
            return AppendToWhere("AND", predicate);
        }

        public SqlExpression<T> And(Expression<Func<T, bool>> predicate)
        {
            return AppendToWhere("AND", predicate);
        }

        public SqlExpression<T> And<Target>(Expression<Func<Target, bool>> predicate)
        {
            return AppendToWhere("AND", predicate);
        }

        public SqlExpression<T> Or(Expression<Func<T, bool>> predicate)
        {
            return AppendToWhere("OR", predicate);
        }

        public SqlExpression<T> Or<Target>(Expression<Func<Target, bool>> predicate)
        {
            return AppendToWhere("OR", predicate);
        }

        public SqlExpression<T> LeftJoin<Target>(Expression<Func<T, Target, bool>> joinExpr)
        {
            joins.Append(" LEFT JOIN ").Append(Table(typeof(Target))).Append(" ON ").Append(Predicate(joinExpr.Body));
            return this;
        }

        public SqlExpression<T> OrderBy(Expression<Func<T, object>> keySelector)
        {
            orderBy.Add(Value(keySelector.Body));
            return this;
        }

        public SqlExpression<T> OrderByDescending(Expression<Func<T, object>> keySelector)
        {
            orderBy.Add(Value(keySelector.Body) + " DESC");
            return this;
        }

        public SqlExpression<T> Limit(int rows)
        {
            this.rows = rows;
            return this;
        }

        public SqlExpression<T> Limit(int skip, int rows)
        {
            offset = skip;
            this.rows = rows;
            return this;
        }

        SqlExpression<T> AppendToWhere(string condition, LambdaExpression predicate)
        {
            string sql = Predicate(predicate.Body);
            where = where == null ? sql : where + " " + condition + " " + sql;
            return this;
        }

        /// <summary>
        /// Fills the command with the SELECT and its parameters.
        /// </summary>
        internal void PrepareSelect(IDbCommand command)
        {
            ModelDefinition model = typeof(T).GetModelMetadata();
            string table = Table(typeof(T));
            var sql = new StringBuilder("SELECT ");
            sql.Append(string.Join(", ", model.FieldDefinitions.Select(f => table + "." + dialect.GetQuotedName(f.FieldName))));
            sql.Append(" FROM ").Append(table).Append(joins);
            if (where != null)
                sql.Append(" WHERE ").Append(where);
            if (orderBy.Count > 0)
                sql.Append(" ORDER BY ").Append(string.Join(", ", orderBy));
            if (rows != null)
                sql.Append(" LIMIT ").Append(rows.Value);
            if (offset != null)
                sql.Append(" OFFSET ").Append(offset.Value);
            command.CommandText = sql.ToString();
            AddParameters(command);
        }

        /// <summary>
        /// The conditions without the WHERE keyword; null when there is none.
        /// </summary>
        internal string WhereExpression
        {
            get { return where; }
        }

        internal void AddParameters(IDbCommand command)
        {
            for (int i = 0; i < values.Count; i++)
                OrmLiteApi.AddParameter(command, "@p" + i, values[i]);
        }

        string Table(Type type)
        {
            return dialect.GetQuotedName(dialect.NamingStrategy.GetTableName(type.GetModelMetadata()));
        }

        /// <summary>
        /// A condition: a bool column alone counts as "column = 1".
        /// </summary>
        string Predicate(Expression e)
        {
            switch (e.NodeType)
            {
                case ExpressionType.AndAlso:
                case ExpressionType.OrElse:
                    var logical = (BinaryExpression)e;
                    return "(" + Predicate(logical.Left) + (e.NodeType == ExpressionType.AndAlso ? " AND " : " OR ")
                        + Predicate(logical.Right) + ")";
                case ExpressionType.Not:
                    return "NOT " + Predicate(((UnaryExpression)e).Operand);
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    return Comparison((BinaryExpression)e);
            }
            if (HasParameter(e))
                return "(" + Value(e) + " = 1)";
            return (bool)Evaluate(e) ? "(1 = 1)" : "(1 = 0)";
        }

        string Comparison(BinaryExpression e)
        {
            bool leftIsValue = !HasParameter(e.Left);
            bool rightIsValue = !HasParameter(e.Right);
            if (leftIsValue != rightIsValue && (e.NodeType == ExpressionType.Equal || e.NodeType == ExpressionType.NotEqual))
            {
                Expression value = leftIsValue ? e.Left : e.Right;
                Expression column = leftIsValue ? e.Right : e.Left;
                if (Evaluate(value) == null)
                    return "(" + Value(column) + (e.NodeType == ExpressionType.Equal ? " IS NULL)" : " IS NOT NULL)");
            }

            string op;
            switch (e.NodeType)
            {
                case ExpressionType.Equal: op = " = "; break;
                case ExpressionType.NotEqual: op = " <> "; break;
                case ExpressionType.LessThan: op = " < "; break;
                case ExpressionType.LessThanOrEqual: op = " <= "; break;
                case ExpressionType.GreaterThan: op = " > "; break;
                default: op = " >= "; break;
            }
            return "(" + Value(e.Left) + op + Value(e.Right) + ")";
        }

        /// <summary>
        /// A column of a lambda parameter's table, or a parameter holding the value of anything else.
        /// </summary>
        string Value(Expression e)
        {
            while (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked)
            {
                if (!HasParameter(e))
                    break;
                e = ((UnaryExpression)e).Operand;
            }

            if (!HasParameter(e))
            {
                values.Add(Evaluate(e));
                return "@p" + (values.Count - 1);
            }

            var member = e as MemberExpression;
            if (member != null && member.Expression != null && member.Expression.NodeType == ExpressionType.Parameter)
            {
                ModelDefinition model = member.Expression.Type.GetModelMetadata();
                FieldDefinition field = model.FieldDefinitions.FirstOrDefault(f => f.Name == member.Member.Name);
                if (field != null)
                    return Table(member.Expression.Type) + "." + dialect.GetQuotedName(field.FieldName);
            }
            throw new NotSupportedException("Not supported in a SqlExpression: " + e);
        }

        static object Evaluate(Expression e)
        {
            return Expression.Lambda<Func<object>>(Expression.Convert(e, typeof(object))).Compile()();
        }

        static bool HasParameter(Expression e)
        {
            var finder = new ParameterFinder();
            finder.Visit(e);
            return finder.Found;
        }

        class ParameterFinder : ExpressionVisitor
        {
            public bool Found;

            protected override Expression VisitParameter(ParameterExpression node)
            {
                Found = true;
                return node;
            }
        }
    }
}
