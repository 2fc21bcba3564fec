// SQL side of the SQL Server stand-in (see server.js): runs T-SQL text with alasql.
// Each database name is its own alasql database. A few small T-SQL shims are applied
// to the text (outside string literals) before alasql parses it; see shim() below.
'use strict';
const alasql = require('alasql');

alasql.options.casesensitive = false; // T-SQL names are case-insensitive; spelling is restored on output
alasql.options.cache = false;
const std = alasql.stdfn, lib = alasql.stdlib;

// ---- functions alasql lacks or has with other semantics (stdfn lookup is case-insensitive) ----
lib.ISNULL = lib.IFNULL; // alasql's ISNULL is NULLIF
// LTRIM/RTRIM of T-SQL take numbers too (as text, RTrim(LTrim(IsNull(n,0)))); alasql's take strings only
lib.LTRIM = (s) => `((y) => y == null ? y : String(y).replace(/^[ ]+/, ''))(${s})`;
lib.RTRIM = (s) => `((y) => y == null ? y : String(y).replace(/[ ]+$/, ''))(${s})`;
const isNull = (v) => v === undefined || v === null;
std.CHARINDEX = (sub, s, start) => (isNull(sub) || isNull(s) ? null : String(s).indexOf(String(sub), Math.max((start || 1) - 1, 0)) + 1);
std.LEFT_ = (s, n) => (isNull(s) ? null : String(s).substr(0, Math.max(n, 0)));
std.RIGHT_ = (s, n) => (isNull(s) ? null : n <= 0 ? '' : String(s).slice(-n));
std.DATALENGTH = (s) => (isNull(s) ? null : isBin(s) ? binOf(s).length : Buffer.byteLength(String(s), 'utf16le'));
std.STR = (n) => (isNull(n) ? null : String(Math.round(n)).padStart(10));
std.SCOPE_IDENTITY = () => (current && current.lastIdentity != null ? current.lastIdentity : null);
std.ROWCOUNT_ = () => (current ? current.lastRowCount || 0 : 0);
std.OBJECT_ID = (n) => {
  const id = String(n).replace(/^.*\.\.?|[\[\]]/g, '').replace(/^#/, 'tmp__').toLowerCase();
  const db = alasql.databases[alasql.useid];
  return db && (db.tables[id] || (db.views || {})[id]) ? 1 : null;
};
// MAX/MIN of T-SQL take strings too (and dates, kept as strings here); alasql's take numbers only
const extreme = (gt) => function (v, s, stage) {
  if (stage === 1) return isNull(v) ? null : v;
  if (stage === 3) return s;
  if (isNull(v)) return s;
  if (isNull(s)) return v;
  const after = typeof v === 'number' && typeof s === 'number' ? v > s : String(v) > String(s);
  return after === gt ? v : s;
};
alasql.aggr.MAXS_ = alasql.aggr.maxs_ = extreme(true); // names are looked up lower-cased (casesensitive = false)
alasql.aggr.MINS_ = alasql.aggr.mins_ = extreme(false);
// SUM of T-SQL gives NULL over no rows (or only NULLs); alasql's gives 0 over no rows
alasql.aggr.SUMS_ = alasql.aggr.sums_ = (v, s, stage) => (stage === 3 || isNull(v) ? s : isNull(s) ? +v : s + +v);
// CAST/CONVERT of an aggregate (cast(sum(q) as float)): alasql looks for aggregates in functions and CASE, not in CONVERT
alasql.yy.Convert.prototype.findAggregator = function (query) {
  if (this.expression && this.expression.findAggregator) this.expression.findAggregator(query);
};
std.NEWID = () => require('crypto').randomUUID().toUpperCase();
std.DATEPART_ = (part, d) => {
  const c = dateParts(d); if (!c) return null;
  const p = String(part).toLowerCase();
  const m = { year: 'y', yy: 'y', yyyy: 'y', month: 'mo', mm: 'mo', m: 'mo', day: 'd', dd: 'd', d: 'd', hour: 'h', hh: 'h',
    minute: 'mi', mi: 'mi', n: 'mi', second: 's', ss: 's', s: 's', millisecond: 'ms', ms: 'ms' }[p];
  if (m) return c[m];
  if (p === 'weekday' || p === 'dw') return new Date(Date.UTC(c.y, c.mo - 1, c.d)).getUTCDay() + 1;
  if (p === 'quarter' || p === 'qq' || p === 'q') return Math.floor((c.mo - 1) / 3) + 1;
  if (p === 'dayofyear' || p === 'dy' || p === 'y') return (Date.UTC(c.y, c.mo - 1, c.d) - Date.UTC(c.y, 0, 1)) / 864e5 + 1;
  throw new Error('DATEPART ' + part + ' is not supported');
};
std.STUFF = (s, start, len, r) => (isNull(s) ? null : String(s).slice(0, start - 1) + (r || '') + String(s).slice(start - 1 + len));
std.YEAR = (d) => (dateParts(d) || {}).y; std.MONTH = (d) => (dateParts(d) || {}).mo; std.DAY = (d) => (dateParts(d) || {}).d;
// DATEADD / DATEDIFF with T-SQL's part names and abbreviations; DATEDIFF counts boundaries crossed, as T-SQL does
const PART = { year: 'year', yy: 'year', yyyy: 'year', quarter: 'quarter', qq: 'quarter', q: 'quarter', month: 'month', mm: 'month', m: 'month',
  day: 'day', dd: 'day', d: 'day', dayofyear: 'day', dy: 'day', y: 'day', weekday: 'day', dw: 'day', w: 'day', week: 'week', wk: 'week', ww: 'week',
  hour: 'hour', hh: 'hour', minute: 'minute', mi: 'minute', n: 'minute', second: 'second', ss: 'second', s: 'second', millisecond: 'ms', ms: 'ms' };
const partOf = (p) => { const k = PART[String(p).toLowerCase()]; if (!k) throw new Error(`'${p}' is not a recognized datepart option.`); return k; };
const msOf = (c) => Date.UTC(c.y, c.mo - 1, c.d, c.h, c.mi, c.s, c.ms);
const fromMs = (ms) => { const t = new Date(ms); return { y: t.getUTCFullYear(), mo: t.getUTCMonth() + 1, d: t.getUTCDate(), h: t.getUTCHours(), mi: t.getUTCMinutes(), s: t.getUTCSeconds(), ms: t.getUTCMilliseconds() }; };
std.DATEADD = (part, n, d) => {
  const c = dateParts(d); if (!c || isNull(n)) return null;
  const k = partOf(part); n = Math.trunc(n);
  if (k === 'year' || k === 'quarter' || k === 'month') {
    const months = c.y * 12 + c.mo - 1 + n * (k === 'year' ? 12 : k === 'quarter' ? 3 : 1);
    const y = Math.floor(months / 12), mo = months % 12 + 1, last = new Date(Date.UTC(y, mo, 0)).getUTCDate();
    return fmtDate({ ...c, y, mo, d: Math.min(c.d, last) });
  }
  return fmtDate(fromMs(msOf(c) + n * { week: 6048e5, day: 864e5, hour: 36e5, minute: 6e4, second: 1e3, ms: 1 }[k]));
};
std.DATEDIFF = (part, a, b) => {
  const x = dateParts(a), y = dateParts(b); if (!x || !y) return null;
  const k = partOf(part);
  if (k === 'year') return y.y - x.y;
  if (k === 'quarter') return y.y * 4 + Math.floor((y.mo - 1) / 3) - x.y * 4 - Math.floor((x.mo - 1) / 3);
  if (k === 'month') return (y.y - x.y) * 12 + y.mo - x.mo;
  const unit = { week: 6048e5, day: 864e5, hour: 36e5, minute: 6e4, second: 1e3, ms: 1 }[k], off = k === 'week' ? 3 * 864e5 : 0; // weeks start on Sunday
  return Math.floor((msOf(y) + off) / unit) - Math.floor((msOf(x) + off) / unit);
};
// dates are kept as 'YYYY-MM-DD HH:MM:SS.fff' strings (alasql's own getdate() format)
const pad = (n, w = 2) => String(n).padStart(w, '0');
function dateParts(v) {
  if (isNull(v)) return null;
  if (v instanceof Date) return { y: v.getFullYear(), mo: v.getMonth() + 1, d: v.getDate(), h: v.getHours(), mi: v.getMinutes(), s: v.getSeconds(), ms: v.getMilliseconds() };
  const m = /^\s*(\d{4})[-/.](\d{1,2})[-/.](\d{1,2})(?:[ T](\d{1,2}):(\d{2})(?::(\d{2})(?:\.(\d{1,7}))?)?)?\s*$/.exec(String(v));
  if (!m) { const d = new Date(String(v)); return isNaN(d) ? null : dateParts(d); }
  return { y: +m[1], mo: +m[2], d: +m[3], h: +(m[4] || 0), mi: +(m[5] || 0), s: +(m[6] || 0), ms: m[7] ? Math.round(+('0.' + m[7]) * 1000) : 0 };
}
const fmtDate = (c) => `${c.y}-${pad(c.mo)}-${pad(c.d)} ${pad(c.h)}:${pad(c.mi)}:${pad(c.s)}.${pad(c.ms, 3)}`;
const origConvert = std.CONVERT;
std.CONVERT = function (value, args) {
  const t = String(args.dbtypeid || '').toUpperCase();
  const style = args.style;
  if (isNull(value)) return value;
  if (['DATETIME', 'DATETIME2', 'SMALLDATETIME', 'DATE'].includes(t)) {
    const c = dateParts(value); if (!c) throw new Error('Conversion failed when converting date and/or time from character string.');
    return t === 'DATE' ? `${c.y}-${pad(c.mo)}-${pad(c.d)}` : fmtDate(c);
  }
  if (style && [20, 120, 21, 121, 23, 126, 112, 108, 8, 102, 111].includes(style) && dateParts(value)) {
    const c = dateParts(value);
    let s = { 20: fmtDate(c).slice(0, 19), 120: fmtDate(c).slice(0, 19), 21: fmtDate(c), 121: fmtDate(c), 23: fmtDate(c).slice(0, 10),
      126: fmtDate(c).replace(' ', 'T'), 112: `${c.y}${pad(c.mo)}${pad(c.d)}`, 108: `${pad(c.h)}:${pad(c.mi)}:${pad(c.s)}`,
      8: `${pad(c.h)}:${pad(c.mi)}:${pad(c.s)}`, 102: `${c.y}.${pad(c.mo)}.${pad(c.d)}`, 111: `${c.y}/${pad(c.mo)}/${pad(c.d)}` }[style];
    return args.dbsize ? s.substr(0, args.dbsize) : s;
  }
  if (['VARCHAR', 'NVARCHAR', 'CHAR', 'NCHAR'].includes(t) && dateParts(value) && /\d:\d/.test(String(value)) && !style)
    return args.dbsize ? fmtDate(dateParts(value)).substr(0, args.dbsize) : fmtDate(dateParts(value)).slice(0, 19);
  return origConvert.call(this, value, args);
};

// binary values are stored as marked base64 strings, since alasql deep-clones rows and cannot clone Buffers
const BIN = '\u0001bin:';
const isBin = (v) => typeof v === 'string' && v.startsWith(BIN);
const binOf = (v) => Buffer.from(v.slice(BIN.length), 'base64');
const toBin = (b) => BIN + Buffer.from(b).toString('base64');

// ---- databases ----
const names = {}; // per database: lower-case name -> spelling from CREATE TABLE text
function useDb(name) {
  const id = (name || 'master').toLowerCase();
  if (!alasql.databases[id]) { new alasql.Database(id); names[id] = {}; }
  alasql.use(id);
  return alasql.databases[id];
}

class SqlError extends Error {
  constructor(number, message, cls = 16) { super(message); this.number = number; this.cls = cls; }
}

// words alasql reserves that T-SQL takes as column names after a dot (b.Total, t.Top): the shim brackets them
const RESERVED = new Set(Object.values(alasql.parser.terminals_).filter((w) => {
  if (!/^[A-Z_]+$/.test(w)) return false;
  try { alasql.parse('select b.' + w + ' from t b'); return false; } catch (e) { return true; }
}));

// ---- text shims ----
// Split into code and literal pieces; literals are replaced by placeholders while the shims run.
function shim(sql, paramNames) {
  const lits = [];
  let out = '', i = 0;
  const hold = (s) => { lits.push(s); return '\u0002' + (lits.length - 1) + '\u0003'; };
  while (i < sql.length) {
    const ch = sql[i];
    if (ch === "'") {
      let j = i + 1;
      for (;;) { j = sql.indexOf("'", j); if (j < 0) { j = sql.length; break; } if (sql[j + 1] === "'") j += 2; else { j++; break; } }
      // a column alias written as a literal (AS 'Name') is a name, looked up as bare names are (lower-cased)
      out += hold(/\bas\s*$/i.test(out) ? '[' + sql.slice(i + 1, j - 1).toLowerCase() + ']' : sql.slice(i, j)); i = j;
    } else if (ch === '[' || ch === '"') {
      const close = ch === '[' ? ']' : '"';
      let j = sql.indexOf(close, i + 1); if (j < 0) j = sql.length;
      const name = sql.slice(i + 1, j); i = j + 1;
      out += /^dbo$/i.test(name) ? 'dbo' : hold('[' + name.toLowerCase() + ']'); // alasql lower-cases bare names only
    } else if (ch === '-' && sql[i + 1] === '-') {
      let j = sql.indexOf('\n', i); if (j < 0) j = sql.length; out += ' '; i = j;
    } else if (ch === '/' && sql[i + 1] === '*') {
      let j = sql.indexOf('*/', i + 2); j = j < 0 ? sql.length : j + 2; out += ' '; i = j;
    } else { out += ch; i++; }
  }
  out = out
    .replace(/(?:(?<![\w\u0002\u0003])[\w\u0002\u0003]+\s*\.\s*)?\bdbo\s*\.\s*/gi, '')  // [db.]dbo.T -> T
    .replace(/(?<![\w\u0002\u0003.])[\w\u0002\u0003]+\s*\.\s*\.\s*/g, '') // db..T -> T
    .replace(/\bwith\s*\(\s*nolock\s*\)|\(\s*nolock\s*\)/gi, '')
    .replace(/\b(non)?clustered\b/gi, '')
    .replace(/\)\s*on\s*\u0002\d+\u0003\s*(textimage_on\s*\u0002\d+\u0003)?/gi, (m) => (/\[primary\]/i.test(lits[+m.match(/\d+/)[0]]) ? ') ' : m))
    .replace(/(^|[^\w#])#(\w+)/g, '$1tmp__$2') // #temp tables: plain tables, dropped when the connection closes
    .replace(/\b(commit|rollback)(?:\s+(?:tran|transaction|work)\b)?/gi, '$1 TRANSACTION')
    .replace(/@@identity\b/gi, 'SCOPE_IDENTITY()')
    .replace(/@@rowcount\b/gi, 'ROWCOUNT_()')
    .replace(/([\w\u0003])\s*\.\s*([A-Za-z_]\w*)\b/g, (m, a, w) => (RESERVED.has(w.toUpperCase()) ? a + '.[' + w.toLowerCase() + ']' : m))
    .replace(/\btop\s*\(\s*([\d\s+\-*\/().]+?)\s*\)(?=\s)/gi, (m, e) => 'top ' + Math.max(Math.floor(Function('return (' + e + ')')()), 0)) // TOP (n*(p-1))
    .replace(/\bleft\s*\(/gi, 'LEFT_(').replace(/\bright\s*\(/gi, 'RIGHT_(')
    .replace(/\bdelete\s+(?!from\b)([\w\u0002\u0003]+)(?![\w\u0002\u0003.])(?!\s+from\b)/gi, 'delete from $1') // DELETE T -> DELETE FROM T
    .replace(/(?<![\w\u0002@#$.[])(row|temp|count)(?![\w\u0003\]])(?!\s*\()/gi, (m, n) => '[' + n.toLowerCase() + ']') // keywords of alasql, plain names in T-SQL
    .replace(/\b(max|min|sum)\s*\(/gi, (m, f) => f.toUpperCase() + 'S_(')
    .replace(/\bdatepart\s*\(\s*(\w+)\s*,/gi, "DATEPART_('$1',")
    .replace(/\bset\s+(nocount|ansi_nulls|ansi_warnings|quoted_identifier|xact_abort|arithabort|concat_null_yields_null|dateformat|language|textsize|lock_timeout|deadlock_priority)\s+[\w-]+\s*;?/gi, ' ')
    .replace(/\bset\s+transaction\s+isolation\s+level\s+(read\s+(un)?committed|repeatable\s+read|serializable|snapshot)\s*;?/gi, ' ')
    // PRINT only sends a message: dropped, up to the statement that follows it on the line
    .replace(/\bprint\b[^;\n]*?(?=\b(?:select|insert|update|delete|if|while|declare|set|exec|execute|drop|create|truncate)\b|;|\n|$)/gi, ' ')
    .replace(/@(\w+)/g, (m, n) => (paramNames && paramNames.has(n.toLowerCase()) ? '$' + n.toLowerCase() : m))
    // non-ASCII (e.g. Chinese) bare identifiers -> [..]
    .replace(/(?<![\w\u0080-\uffff$@])\w*[\u0080-\uffff][\w\u0080-\uffff]*/g, (m) => '[' + m + ']');
  // ... nor between statements on one line ("update … where …' update …"): add one before an INSERT, UPDATE,
  // DELETE or IF that follows a finished statement on the line (not the statement an IF runs)
  out = out.replace(/[^\n]+/g, (line) => {
    let res = '', from = 0, seg = 0;
    for (const m of line.matchAll(/\b(insert|update|delete|if)\b/gi)) {
      const before = line.slice(seg, m.index).trim();
      const split = before && !/^if\b/i.test(before) &&
        !/(;|,|\(|[=<>+\-*\/.[]|\b(else|begin|then|as|union|all|exists|in|and|or|not|from|where|on|join|by|select|into|values|set|when|is|with|distinct|top|for|of|after|instead|table))$/i.test(before);
      if (split || /^if\b/i.test(before)) { res += line.slice(from, m.index) + (split ? ';' : ''); from = seg = m.index; }
    }
    return res + line.slice(from);
  });
  // T-SQL needs no ';' between statements, alasql does: add one at a line end when the next line starts a statement
  const lines = out.split('\n');
  for (let i = 1, prev = 0; i < lines.length; i++) {
    if (!lines[i].trim()) continue;
    const start = /^\s*(insert|update|delete|create|drop|declare|truncate|alter|exec|execute|if|while|print|set\s+@|select|commit|rollback|begin\s+tran)\b/i.exec(lines[i]);
    const p = lines[prev].replace(/\s+$/, '');
    if (start && p.trim() && !/(;|,|\(|[=<>+\-*\/]|\b(else|begin|then|as|union|all|exists|in|and|or|not|from|where|on|join|by|select|into|values|set|when|is|with|distinct|top))$/i.test(p) &&
        !(start[1].toLowerCase() === 'select' && /^\s*insert\b/i.test(lines[prev]) && !/\bvalues\b/i.test(lines[prev]))) lines[prev] = p + ';';
    prev = i;
  }
  out = lines.join('\n');
  return out.replace(/\u0002(\d+)\u0003/g, (m, n) => lits[+n]);
}

// lower-case name -> spelling as written in the SQL text
function spellings(sql) {
  const map = {};
  const add = (s) => { if (s && !(s.toLowerCase() in map)) map[s.toLowerCase()] = s; };
  let m;
  const alias = /\bas\s+(?:'((?:[^']|'')*)'|\[([^\]]+)\]|([A-Za-z_]\w*))/gi; // aliases first
  while ((m = alias.exec(sql))) add(m[1] || m[2] || m[3]);
  const re = /'(?:[^']|'')*'|\[([^\]]+)\]|([A-Za-z_]\w*)/g;
  while ((m = re.exec(sql))) add(m[1] || m[2]);
  return map;
}

// ---- execution ----
let current = null; // the connection-like state object whose batch is running (for SCOPE_IDENTITY)

// Runs one batch. state: {db, lastIdentity, ...}. params: {name: value} (names without '@').
// Returns {results: [...], error: SqlError|null}; results: {kind:'rows', columns, rows} | {kind:'count', cmd, count}
// | {kind:'done'} | {kind:'use', db} | {kind:'tran', env} (state.tranOp(op) does begin/commit/rollback)
function runBatch(state, sql, params) {
  const results = [];
  current = state;
  state.temps = state.temps || new Set();
  try {
    // USE lines and GO separators split the text; EXEC of a procedure is answered as SQL Server does when it does not exist
    const parts = sql.split(/^[ \t]*(?:GO|use[ \t]+\[?([^\]\s;]+)\]?[ \t]*;?)[ \t]*$/im);
    for (let k = 0; k < parts.length; k++) {
      if (k % 2 === 1) { if (parts[k]) { state.db = parts[k]; results.push({ kind: 'use', db: parts[k] }); } continue; }
      const text = parts[k];
      if (!text || !text.trim()) continue;
      const ex = /^\s*exec(?:ute)?\s+(?:\w+\s*=\s*)?((?:\[?\w+\]?\.)*\[?[\w#]+\]?)/i.exec(text);
      if (ex) throw new SqlError(2812, `Could not find stored procedure '${ex[1].replace(/^(\[?\w+\]?\.)*|[\[\]]/g, '')}'.`);
      runText(state, text, params, results);
    }
    return { results, error: null };
  } catch (e) {
    return { results, error: e instanceof SqlError ? e : new SqlError(50000, String(e && e.message || e)) };
  } finally { current = null; }
}

function runText(state, text, params, results) {
  const db = useDb(state.db);
  const pnames = new Set(Object.keys(params || {}).map((n) => n.toLowerCase()));
  const p = {};
  for (const [k, v] of Object.entries(params || {})) p[k.toLowerCase()] = v;
  const sql = shim(text, pnames);
  const spell = spellings(text);
  let ast;
  try { ast = alasql.parse(sql); } catch (e) {
    const lines = String(e.message).split('\n'), at = (lines[2] || '').indexOf('^');
    const near = at < 0 ? '' : ((lines[1] || '').slice(at).match(/^\s*([^\s,()]+)/) || (lines[1] || '').slice(0, at).match(/([^\s,()]+)\s*$/) || ['', ''])[1];
    log('parse error:', e.message, '\n  in:', sql);
    throw new SqlError(102, `Incorrect syntax near '${near}'.`);
  }
  for (const st of ast.statements) if (st) { if (FILED.some((n) => st instanceof alasql.yy[n])) fileSubqueries(st); execStmt(st, db, p, results, spell, sql); }
}

// alasql files the subqueries of IN / NOT IN / ANY / ALL and of scalar (SELECT …) under the SELECT the parser
// happens to close next, so a statement with two of them ("a in (…) and b in (…)") matches nothing: file each
// under the statement or SELECT it sits in, numbered there as alasql's code reads the numbers
const FILED = ['Select', 'Insert', 'Update', 'Delete'];
function fileSubqueries(owner) {
  const queries = [], seen = new Set();
  (function walk(o, parent) {
    if (!o || typeof o !== 'object' || seen.has(o)) return;
    seen.add(o);
    if (o !== owner && o instanceof alasql.yy.Select) {
      if (parent instanceof alasql.yy.Op && parent.right === o && (parent.op === 'IN' || parent.op === 'NOT IN' || parent.allsome)) {
        queries.push(o); parent.queriesidx = queries.length - 1;
      } else if ('queriesidx' in o) { queries.push(o); o.queriesidx = queries.length; }
      fileSubqueries(o);
      return;
    }
    for (const k of Object.keys(o)) if (k !== 'queries' && k !== 'exists') walk(o[k], o);
  })(owner, null);
  if (queries.length) owner.queries = queries; else delete owner.queries;
}

function execStmt(st, db, p, results, spell, sql) {
  const name = stmtName(st);
  if (name === 'BeginTransaction' || name === 'CommitTransaction' || name === 'RollbackTransaction') {
    const op = name.replace('Transaction', '').toLowerCase();
    results.push({ kind: 'tran', env: current.tranOp ? current.tranOp(op) : [] }); return;
  }
  if (name === 'BeginEnd') { for (const s of st.statements) execStmt(s, db, p, results, spell, sql); return; }
  if (name === 'If') {
    if (!st.exists && !st.queries) { // alasql hands the condition's subqueries to the first inner statement
      const inner = (s) => s && (s.exists || s.queries ? s : s.statements ? s.statements.map(inner).find(Boolean) : null);
      const f = inner(st.thenstat) || inner(st.elsestat);
      if (f) { st.exists = f.exists; st.queries = f.queries; }
    }
    let ok;
    try {
      alasql.precompile(st, db.databaseid, p);
      ok = new Function('params,alasql,p', 'var y;return ' + st.expression.toJS('({})', '', null)).bind(st)(p, alasql);
    } catch (e) { throw mapError(e, st, db, spell); }
    if (ok) execStmt(st.thenstat, db, p, results, spell, sql);
    else if (st.elsestat) execStmt(st.elsestat, db, p, results, spell, sql);
    return;
  }
  if (name === 'Select') st.modifier = 'RECORDSET';
  if (name === 'WithSelect') st.select.modifier = 'RECORDSET';
  overOrder(st, new Set());
  unionByPosition(st, new Set());
  if (name === 'Insert') insertByPosition(st);
  topZero(st, new Set());
  if (name === 'Select' && st.into instanceof alasql.yy.Table && !db.tables[st.into.tableid]) return selectInto(st, db, p, results, spell);
  let r;
  try {
    if (st.compile) r = st.compile(db.databaseid)(p);
    else { alasql.precompile(st, db.databaseid, p); r = st.execute(db.databaseid, p); }
  } catch (e) { throw mapError(e, st, db, spell); }
  if (name === 'CreateTable' && /^tmp__/.test(st.table.tableid)) current.temps.add(db.databaseid + '\u0000' + st.table.tableid);
  if (name === 'CreateTable') Object.assign(names[db.databaseid], Object.fromEntries(Object.entries(spell).filter(([k]) => !(k in names[db.databaseid]))));
  if ((name === 'Select' || name === 'WithSelect') && r && r.data) {
    results.push(rowsResult(r, spell, names[db.databaseid]));
    current.lastRowCount = r.data.length;
  } else if (name === 'Insert' || name === 'Update' || name === 'Delete') {
    const count = typeof r === 'number' ? r : Array.isArray(r) ? r.length : 0;
    results.push({ kind: 'count', cmd: { Insert: 0xc3, Delete: 0xc4, Update: 0xc5 }[name], count });
    current.lastRowCount = count;
    const t = db.tables[(st.into || st.table || {}).tableid];
    if (t && count > 0 && name !== 'Delete') normalize(t, name === 'Insert' ? t.data.slice(-count) : t.data);
    if (name === 'Insert' && count > 0) {
      const col = t && Object.keys(t.identities || {})[0];
      if (col && t.data.length) current.lastIdentity = t.data[t.data.length - 1][col];
    }
  } else results.push({ kind: 'done' });
}

const STMTS = ['Select', 'WithSelect', 'Insert', 'Update', 'Delete', 'If', 'BeginEnd', 'CreateTable', 'DropTable', 'BeginTransaction', 'CommitTransaction', 'RollbackTransaction'];
const stmtName = (st) => STMTS.find((n) => st instanceof alasql.yy[n]) || '';

// stored values follow the declared column type: dates as 'YYYY-MM-DD HH:MM:SS.fff', numbers as numbers
function normalize(t, rows) {
  for (const c of t.columns || []) {
    const k = TYPES[String(c.dbtypeid || '').toUpperCase()];
    if (!['date', 'int', 'float', 'decimal', 'bit'].includes(k)) continue;
    const dateOnly = /^DATE$/i.test(c.dbtypeid);
    for (const r of rows) {
      const v = r[c.columnid];
      if (typeof v === 'boolean' && k === 'bit') r[c.columnid] = +v;
      if (Number.isNaN(v)) r[c.columnid] = null; // alasql stores NULL as NaN in INSERT … VALUES without a column list
      if (typeof v !== 'string') continue;
      if (k === 'date') { const d = dateParts(v); if (d) r[c.columnid] = dateOnly ? fmtDate(d).slice(0, 10) : fmtDate(d); }
      else if (v.trim() !== '' && !isNaN(+v)) r[c.columnid] = +v;
    }
  }
}

// SELECT ... INTO new_table (alasql only fills tables that exist)
function selectInto(st, db, p, results, spell) {
  const id = st.into.tableid;
  delete st.into;
  let r;
  try { r = st.compile(db.databaseid)(p); } catch (e) { throw mapError(e, st, db, spell); }
  const res = rowsResult(r, spell, names[db.databaseid]);
  const sqlType = { int: 'INT', float: 'FLOAT', decimal: 'DECIMAL', bit: 'BIT', date: 'DATETIME', bin: 'IMAGE', str: 'NVARCHAR' };
  const ids = [...new Set([...(r.columns || []).map((c) => c.columnid), ...r.data.flatMap((x) => Object.keys(x))])];
  alasql(`CREATE TABLE [${id}] (${ids.map((c, i) => `[${c}] ${(r.columns || []).find((x) => x.columnid === c && x.dbtypeid) ? r.columns.find((x) => x.columnid === c).dbtypeid : sqlType[res.columns[i].kind]}`).join(', ')})`);
  db.tables[id].data.push(...r.data.map((x) => ({ ...x })));
  if (/^tmp__/.test(id)) current.temps.add(db.databaseid + '\u0000' + id);
  results.push({ kind: 'count', cmd: 0xc3, count: r.data.length });
}
function dropTemps(state) {
  for (const k of state.temps || []) { const [d, t] = k.split('\u0000'); if (alasql.databases[d]) delete alasql.databases[d].tables[t]; }
  if (state.temps) state.temps.clear();
}

// SELECT … UNION [ALL] SELECT …: T-SQL lines the later SELECTs' columns up with the first's by position, alasql by
// their names, so name them as the first SELECT's columns
function unionByPosition(o, seen) {
  if (!o || typeof o !== 'object' || seen.has(o)) return;
  seen.add(o);
  if (o instanceof alasql.yy.Select && o.columns) {
    const names = o.columns.map((c) => c.as || c.columnid);
    const next = (q) => q.union || q.unionall || q.except || q.intersect;
    if (names.every((n) => n !== undefined && n !== '*'))
      for (let q = next(o); q && q.columns; q = next(q)) if (q.columns.length === names.length) q.columns.forEach((c, i) => { c.as = names[i]; });
  }
  for (const k of Object.keys(o)) if (k !== 'params') unionByPosition(o[k], seen);
}

// INSERT INTO T (a, b) SELECT x, y: T-SQL fills the columns by position, alasql by the selected names, so name them as the columns
function insertByPosition(st) {
  const cols = st.select && st.select.columns;
  if (!st.columns || !cols || cols.length !== st.columns.length || cols.some((c) => c.columnid === '*')) return;
  cols.forEach((c, i) => { c.as = st.columns[i].columnid; });
}

// ROW_NUMBER() OVER (PARTITION BY p ORDER BY o): alasql numbers rows in the select's own order, so sort that select by (p, o)
function overOrder(o, seen) {
  if (!o || typeof o !== 'object' || seen.has(o)) return;
  seen.add(o);
  if (o instanceof alasql.yy.Select && !o.order && o.columns) {
    const rn = o.columns.find((c) => c.funcid && /^row_number$/i.test(c.funcid) && c.over && c.over.order);
    if (rn) o.order = [...(rn.over.partition || []).map((p) => new alasql.yy.OrderExpression({ expression: p, direction: 'ASC' })), ...rn.over.order];
  }
  for (const k of Object.keys(o)) if (k !== 'params') overOrder(o[k], seen);
}

// TOP 0 gives no rows (alasql takes a 0 limit as none)
function topZero(o, seen) {
  if (!o || typeof o !== 'object' || seen.has(o)) return;
  seen.add(o);
  if (o instanceof alasql.yy.Select && o.top && o.top.value === 0 && !o.percent) o.where = alasql.parse('select 1 where 1=0').statements[0].where;
  for (const k of Object.keys(o)) if (k !== 'params') topZero(o[k], seen);
}

function mapError(e, st, db, spell) {
  if (e instanceof SqlError) return e;
  const msg = e && e.message;
  log('error:', msg, '\n  in:', st && st.toString && st.toString());
  const sp = (n) => (spell[String(n).toLowerCase()] || n).replace(/^tmp__/i, '#');
  const missing = missingTable(st, db);
  let m;
  if (st && stmtName(st) === 'DropTable' && missing) return new SqlError(3701, `Cannot drop the table '${sp(missing)}', because it does not exist or you do not have permission.`);
  if (missing || (m = /Table does not exist: (\S+)/.exec(msg || ''))) return new SqlError(208, `Invalid object name '${sp(missing || m[1])}'.`);
  if ((m = /create table '([^']+)', because it already exists/.exec(msg || ''))) return new SqlError(2714, `There is already an object named '${sp(m[1])}' in the database.`);
  if ((m = /Column does not exist: (\S+)/.exec(msg || ''))) return new SqlError(207, `Invalid column name '${sp(m[1])}'.`);
  if (/already exists in (primary key|unique) index/.test(msg || '')) return new SqlError(2627, 'Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key.' );
  if ((m = /NOT NULL column (\S+)/.exec(msg || ''))) return new SqlError(515, `Cannot insert the value NULL into column '${sp(m[1])}'; column does not allow nulls. INSERT fails.`);
  return new SqlError(50000, msg || String(e));
}

// a table named in the statement (FROM, JOIN, INTO, UPDATE, DELETE) that the database does not hold
function missingTable(st, db) {
  const seen = new Set(), aliases = new Set();
  let found = null;
  (function walk(o, depth) {
    if (found || !o || typeof o !== 'object' || seen.has(o) || depth > 30) return;
    seen.add(o);
    if (o.withs) for (const w of o.withs) if (w.name) aliases.add(String(w.name).toLowerCase());
    if (typeof o.tableid === 'string' && !o.databaseid && o instanceof alasql.yy.Table &&
        !db.tables[o.tableid] && !(db.views || {})[o.tableid] && !aliases.has(o.tableid.toLowerCase())) found = o.tableid;
    for (const k of Object.keys(o)) if (!['params', 'queriesfn', 'existsfn'].includes(k)) walk(o[k], depth + 1);
  })(st, 0);
  return found;
}

const TYPES = { INT: 'int', INTEGER: 'int', SMALLINT: 'int', TINYINT: 'int', BIGINT: 'int', FLOAT: 'float', REAL: 'float', DOUBLE: 'float',
  DECIMAL: 'decimal', NUMERIC: 'decimal', MONEY: 'decimal', SMALLMONEY: 'decimal', BIT: 'bit', BOOLEAN: 'bit',
  DATETIME: 'date', DATE: 'date', SMALLDATETIME: 'date', DATETIME2: 'date', IMAGE: 'bin', VARBINARY: 'bin', BINARY: 'bin' };
const DATE_RE = /^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$/; // getdate()/dateadd()/cast(.. as datetime) give this form

// Decide each column's wire type from the table's declared type (when any) and the values.
function rowsResult(rs, spell, tableNames) {
  const cols = [], byId = new Map();
  for (const c of rs.columns || []) if (!byId.has(c.columnid)) { byId.set(c.columnid, c); cols.push(c.columnid); }
  for (const row of rs.data) for (const k of Object.keys(row)) if (!byId.has(k)) { byId.set(k, {}); cols.push(k); }
  const columns = cols.map((id) => {
    const hint = byId.get(id), vals = rs.data.map((r) => r[id]).filter((v) => !isNull(v));
    let kind = TYPES[String(hint.dbtypeid || '').toUpperCase()] || (hint.dbtypeid ? 'str' : null);
    const fits = {
      int: (v) => (typeof v === 'number' && Number.isInteger(v)) || typeof v === 'boolean',
      float: (v) => typeof v === 'number', decimal: (v) => typeof v === 'number', bit: (v) => typeof v === 'number' || typeof v === 'boolean',
      date: (v) => v instanceof Date || (typeof v === 'string' && dateParts(v) !== null), bin: (v) => isBin(v) || Buffer.isBuffer(v) || v instanceof Uint8Array,
      str: (v) => typeof v !== 'object' || v instanceof Date,
    };
    if (kind && !vals.every(fits[kind])) kind = null;
    if (!kind && vals.length) {
      kind = vals.every((v) => typeof v === 'boolean') ? 'bit'
        : vals.every(fits.int) ? 'int' : vals.every(fits.float) ? 'float'
          : vals.every((v) => v instanceof Date || (typeof v === 'string' && DATE_RE.test(v))) ? 'date'
            : vals.every(fits.bin) ? 'bin' : 'str';
    }
    kind = kind || 'str';
    const col = { name: /^[\w\u0080-\uffff @#$]+$/.test(id) ? spell[id.toLowerCase()] || tableNames[id.toLowerCase()] || id : '', kind };
    if (kind === 'int') col.big = vals.some((v) => v > 2147483647 || v < -2147483648);
    if (kind === 'decimal') { col.scale = hint.dbtypeid && /MONEY/i.test(hint.dbtypeid) ? 4 : hint.dbprecision || hint.dbpecision || 0; } // (sic: alasql spells it so)
    if (kind === 'str') col.max = vals.some((v) => String(v).length > 4000);
    return col;
  });
  const rows = rs.data.map((r) => cols.map((id, i) => {
    const v = r[id], k = columns[i].kind;
    if (isNull(v)) return null;
    if (k === 'date') return dateParts(v);
    if (k === 'bin') return isBin(v) ? binOf(v) : Buffer.from(v);
    if (k === 'str') return isBin(v) ? binOf(v).toString('base64') : typeof v === 'object' ? JSON.stringify(v) : String(v);
    return typeof v === 'boolean' ? +v : v;
  }));
  return { kind: 'rows', columns, rows };
}

// ---- transactions: a snapshot of the connection's database, restored on rollback ----
function snapshot(dbname) {
  const db = useDb(dbname), tables = {};
  for (const [id, t] of Object.entries(db.tables)) tables[id] = { t, data: t.data.map((r) => ({ ...r })), ident: JSON.parse(JSON.stringify(t.identities || {})) };
  return { db, tables };
}
function restore(snap) {
  const { db, tables } = snap;
  for (const id of Object.keys(db.tables)) if (!tables[id]) delete db.tables[id];
  for (const [id, s] of Object.entries(tables)) {
    const t = s.t; db.tables[id] = t; t.data = s.data; t.identities = s.ident;
    const keys = [t.pk, ...(t.uk || [])].filter(Boolean);
    for (const k of keys) { t.uniqs[k.hh] = {}; for (const r of t.data) t.uniqs[k.hh][k.onrightfn(r)] = r; }
  }
  db.dbversion = (db.dbversion || 0) + 1;
}

let verbose = !!process.env.SQLSERVER_STUB_VERBOSE;
function log(...a) { if (verbose) console.error('[sqlserver-stub]', ...a); }

module.exports = { log, runBatch, dropTemps, SqlError, useDb, snapshot, restore, toBin, fmtDate, dateParts, setVerbose: (v) => { verbose = v; } };
